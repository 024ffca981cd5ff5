// Stand-in for the Unity engine's value types and small components: Transform, Vector3, Color, Mathf, Random, Time,
// Debug, Camera, Renderer, Material, ParticleSystem, audio, Screen, SystemInfo, Handheld and the engine's enums.
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component {
		Transform parentT;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return parentT; }
			set {
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
			}
		}
		internal List<Transform> Children() { return new List<Transform>(children); }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Transform Find(string path) {
			Transform t = this;
			foreach (var part in path.Split('/')) {
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 position {
			// Rotation is ignored: only the parents' positions and scales apply. Unity also
			// rotates the local position by the parents' rotations.
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
			set { localPosition = parentT == null ? value : Vector3.Scale(value - parentT.position, parentT.lossyScale.Inverse()); }
		}
		internal Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal Vector3 Inverse() { return new Vector3(x == 0 ? 0 : 1 / x, y == 0 ? 0 : 1 / y, z == 0 ? 0 : 1 / z); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public override string ToString() { return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color Lerp(Color x, Color y, float t) {
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
		public override string ToString() { return string.Format("RGBA({0:0.##}, {1:0.##}, {2:0.##}, {3:0.##})", r, g, b, a); }
	}

	public static class Mathf {
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
	}

	public static class Random {
		/// <summary>
		/// The fixed seed, which Reset restores, makes every run draw the same numbers. Unity seeds
		/// its generator differently at each start.
		/// </summary>
		internal static System.Random rng = new System.Random(0);
		/// <summary>min inclusive, max exclusive, as the engine's int version.</summary>
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max is never returned. Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public static class Time {
		/// <summary>
		/// A constant frame time here. Unity's deltaTime is the measured time of the last frame.
		/// </summary>
		public static float deltaTime { get { return Engine.FrameTime; } }
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
		public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
		public static void LogException(Exception e) {
			Console.WriteLine("EXCEPTION: " + e.GetType().Name + ": " + e.Message + " " + (e.StackTrace ?? "").Split('\n')[0].Trim());
		}
	}

	/// <summary>An orthographic camera at the origin: one screen unit is one world unit.</summary>
	public class Camera : Behaviour {
		public static Camera main {
			get {
				// Unity returns the first enabled camera tagged MainCamera, or null when there is
				// none. This stub takes any active camera, and when none exists it creates one.
				foreach (var go in Engine.objects) {
					var cam = go.GetComponent<Camera>();
					if (cam != null && go.activeInHierarchy) return cam;
				}
				return new GameObject("Main Camera").AddComponent<Camera>();
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
	}

	public class Material : Object {
		public Color color = Color.white;
		public Material() { name = "Material"; }
	}

	public class Renderer : Component {
		public bool enabled = true;
		Material mat;
		public Material material {
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}
		internal override void ResetState() { if (mat != null) { mat = (Material)mat.ShallowCopy(); } }
	}

	public class ParticleSystem : Component {
		public Color startColor = Color.white;
		public float duration = 1f;
		/// <summary>
		/// Playing, stopping and clearing do nothing here, so no particles or timing result.
		/// </summary>
		public void Play() {}
		public void Stop() {}
		public void Clear() {}
	}

	public class AudioClip : Object {}

	/// <summary>Plays nothing: prints what it plays and stops, so a run shows the music and the effects.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; Debug.Log("audio: play " + (clip != null ? clip.name : "")); }
		public void Stop() { if (isPlaying) Debug.Log("audio: stop " + (clip != null ? clip.name : "")); isPlaying = false; }
		public void PlayOneShot(AudioClip sound, float volumeScale = 1) { Debug.Log("audio: play " + sound.name); }
	}

	public static class Screen {
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 320;
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName; } }
	}

	public static class Handheld {
		public static void StopActivityIndicator() {}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum KeyCode { None = 0, Escape = 27 }
}
