// Stand-in for the Unity engine's object model and frame loop (no engine runs here). The host (example/) drives it:
// Engine.Load builds objects as a scene load would, Engine.Step runs one frame (Start, Update, coroutines, Invoke, tweens).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public static class Engine {
		public const float FrameTime = 1f / 30f;
		public static event System.Action OnFrame;
		internal static float time;
		internal static int frame;
		internal static List<GameObject> objects = new List<GameObject>();
		static int loading;
		static List<GameObject> pendingAwake = new List<GameObject>();
		static bool asset;

		public static void Reset() {
			objects.Clear();
			pendingAwake.Clear();
			time = 0;
			Random.rng = new System.Random(0);
			PlayerPrefs.Load();
		}

		/// <summary>Builds objects as a scene load: Awake runs after the build, once the fields are set.</summary>
		public static void Load(System.Action build) {
			loading++;
			try { build(); } finally { loading--; }
			if (loading == 0) {
				var list = pendingAwake.ToList();
				pendingAwake.Clear();
				foreach (var go in list) go.Wake();
			}
		}

		internal static GameObject BuildAsset(Func<GameObject> build) {
			bool was = asset;
			asset = true;
			loading++;
			try { return build(); } finally { loading--; asset = was; }
		}

		internal static void Created(GameObject go) {
			go.isAsset = asset;
			if (!asset) objects.Add(go);
		}

		internal static bool Deferred(GameObject go) {
			if (loading > 0 && !go.isAsset) { if (!pendingAwake.Contains(go)) pendingAwake.Add(go); return true; }
			return go.isAsset;
		}

		/// <summary>The active objects, each root followed by its children, for the host's look and tap.</summary>
		public static List<GameObject> Active() {
			var list = new List<GameObject>();
			foreach (var go in objects.ToList()) if (go.transform.parent == null) Walk(go, list);
			return list;
		}
		static void Walk(GameObject go, List<GameObject> list) {
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform c in go.transform.Children()) Walk(c.gameObject, list);
		}

		public static void Step() {
			time += FrameTime;
			frame++;
			Input.BeginFrame();
			var snapshot = objects.ToList();
			foreach (var go in snapshot)
				if (go.activeInHierarchy) foreach (var b in go.Behaviours()) b.DoStart();
			foreach (var go in snapshot)
				if (go.activeInHierarchy) foreach (var b in go.Behaviours()) if (b.enabled) b.Call("Update");
			foreach (var go in snapshot) foreach (var b in go.Behaviours()) b.Tick();
			if (OnFrame != null) OnFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds) {
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames && !Application.isQuitting; i++) Step();
		}

		/// <summary>The app goes to the background for the given seconds and comes back.</summary>
		public static void Away(float seconds) {
			Broadcast("OnApplicationPause", true);
			time += seconds;
			Broadcast("OnApplicationPause", false);
		}

		public static void Quit() {
			Broadcast("OnApplicationQuit", null);
			PlayerPrefs.Save();
		}

		static void Broadcast(string method, object arg) {
			foreach (var go in objects.ToList()) foreach (var b in go.Behaviours()) b.Call(method, arg);
		}

		internal static MethodInfo FindMethod(Type t, string name, object arg) {
			MethodInfo best = null;
			for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != name) continue;
					var ps = m.GetParameters();
					if (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg))) return m;
					if (ps.Length == 0 && best == null) best = m;
				}
			}
			return best;
		}
	}

	/// <summary>
	/// Unlike Unity's Object, this class does not overload == or the bool conversion, so a
	/// destroyed object still compares unequal to null. Only the internal destroyed flag marks it.
	/// </summary>
	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// The clone keeps the original's name. Unity appends "(Clone)" to it.
		/// </summary>
		public static Object Instantiate(Object original) {
			var comp = original as Component;
			var go = comp != null ? comp.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = null;
			clone = go.CloneTree(null, map);
			clone.Remap(map);
			clone.Wake();
			return comp != null ? map[comp] : clone;
		}

		/// <summary>
		/// Destruction happens at once here, and no OnDestroy is sent. Unity defers destruction to
		/// the end of the frame and calls OnDestroy.
		/// </summary>
		public static void Destroy(Object obj) {
			var go = obj as GameObject;
			if (go != null) go.DestroyTree();
			else if (obj is Component) ((Component)obj).gameObject.RemoveComponent((Component)obj);
		}

		internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool isAsset;
		bool active = true;
		Transform tr;

		public GameObject(string name) {
			this.name = name;
			tr = new Transform();
			tr.Attach(this);
			components.Add(tr);
			Engine.Created(this);
		}

		public Transform transform { get { return tr; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !isAsset && !destroyed && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
		}
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActive(bool value) {
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Wake(true);
			else if (was && !activeInHierarchy) Sleep();
		}

		internal void Wake(bool activation = false) {
			if (!activeInHierarchy) return;
			if (Engine.Deferred(this)) return;
			foreach (var b in Behaviours()) {
				bool fresh = !b.awoken;
				b.DoAwake();
				if ((fresh || activation) && b.enabled) b.Call("OnEnable");
			}
			foreach (Transform c in tr.Children()) c.gameObject.Wake(activation);
		}

		void Sleep() {
			foreach (var b in Behaviours()) { b.StopAllCoroutines(); if (b.awoken && b.enabled) b.Call("OnDisable"); }
			foreach (Transform c in tr.Children()) if (c.gameObject.activeSelf) c.gameObject.Sleep();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		Component AddComponent(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			var b = c as MonoBehaviour;
			if (b != null && activeInHierarchy && !Engine.Deferred(this)) { b.DoAwake(); if (b.enabled) b.Call("OnEnable"); }
			return c;
		}

		/// <summary>
		/// The component is only dropped and flagged. Unity sends a removed MonoBehaviour OnDisable
		/// and OnDestroy.
		/// </summary>
		internal void RemoveComponent(Component c) { components.Remove(c); c.destroyed = true; }

		public T GetComponent<T>() where T : class {
			foreach (var c in components) if (c is T) return c as T;
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class {
			var list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive) where T : class {
			if (!includeInactive && !activeSelf) return;
			foreach (var c in components) if (c is T) list.Add(c as T);
			foreach (Transform t in tr.Children()) t.gameObject.Collect(list, includeInactive);
		}

		internal IEnumerable<MonoBehaviour> Behaviours() { return components.OfType<MonoBehaviour>().ToList(); }

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (var b in Behaviours()) received |= b.Call(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		/// <summary>Finds an active object by name.</summary>
		public static GameObject Find(string name) {
			for (int i = Engine.objects.Count - 1; i >= 0; i--) {
				var go = Engine.objects[i];
				if (go.activeInHierarchy && go.name == name) return go;
			}
			return null;
		}

		public bool MatchesPath(string[] parts) {
			var t = tr;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.gameObject.name != parts[i]) return false;
			return true;
		}

		internal GameObject CloneTree(Transform parent, Dictionary<Object, Object> map) {
			var go = new GameObject(name);
			map[this] = go;
			go.active = active;
			go.tr.localPosition = tr.localPosition;
			go.tr.localScale = tr.localScale;
			go.tr.localEulerAngles = tr.localEulerAngles;
			map[tr] = go.tr;
			foreach (var c in components) {
				if (c is Transform) continue;
				// A shallow copy leaves lists and other reference fields shared between original
				// and clone. Only Object references and Object arrays are remapped later. Unity
				// gives the clone its own copy of serialized collections.
				var copy = (Component)c.ShallowCopy();
				copy.ResetState();
				copy.Attach(go);
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in tr.Children()) child.gameObject.CloneTree(go.tr, map);
			if (parent != null) go.tr.parent = parent;
			return go;
		}

		internal void Remap(Dictionary<Object, Object> map) {
			foreach (var c in components) {
				if (c is Transform) continue;
				for (var t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						var v = f.GetValue(c);
						Object mapped;
						if (v is Object && map.TryGetValue((Object)v, out mapped)) f.SetValue(c, mapped);
						else if (v is Array && typeof(Object).IsAssignableFrom(v.GetType().GetElementType())) {
							var arr = (Array)((Array)v).Clone();
							for (int i = 0; i < arr.Length; i++) {
								var e = arr.GetValue(i) as Object;
								if (e != null && map.TryGetValue(e, out mapped)) arr.SetValue(mapped, i);
							}
							f.SetValue(c, arr);
						}
					}
				}
			}
			foreach (Transform child in tr.Children()) child.gameObject.Remap(map);
		}

		internal void DestroyTree() {
			if (destroyed) return;
			if (activeInHierarchy) Sleep();
			destroyed = true;
			foreach (Transform c in tr.Children().ToList()) c.gameObject.DestroyTree();
			if (tr.parent != null) tr.parent = null;
			Engine.objects.Remove(this);
		}
	}

	public class Component : Object {
		GameObject owner;
		internal void Attach(GameObject go) { owner = go; name = go.name; }
		internal virtual void ResetState() {}
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return owner.GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class { return owner.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine : YieldInstruction {
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitOn;
		internal int frame;
		internal bool done;
	}

	class Invocation { public string method; public float at; public float repeat; }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		List<Coroutine> routines = new List<Coroutine>();
		List<Invocation> invokes = new List<Invocation>();

		internal override void ResetState() {
			awoken = started = false;
			routines = new List<Coroutine>();
			invokes = new List<Invocation>();
		}

		internal void DoAwake() { if (awoken) return; awoken = true; Call("Awake"); }
		internal void DoStart() { if (started || !enabled || !awoken) return; started = true; Call("Start"); }

		internal bool Call(string method, object arg = null) {
			var m = Engine.FindMethod(GetType(), method, arg);
			if (m == null) return false;
			object[] args = null;
			if (m.GetParameters().Length == 1) {
				var pt = m.GetParameters()[0].ParameterType;
				args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
			}
			try {
				var result = m.Invoke(this, args);
				if (result is IEnumerator) StartCoroutine((IEnumerator)result);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		/// <summary>
		/// This starts even when the object is inactive. Unity refuses to start a coroutine on an
		/// inactive game object and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var co = new Coroutine();
			co.stack.Push(routine);
			routines.Add(co);
			Advance(co);
			return co;
		}

		public void StopAllCoroutines() {
			foreach (var co in routines) co.done = true;
			routines.Clear();
		}


		void Advance(Coroutine co) {
			while (!co.done) {
				if (co.waitOn != null) {
					var w = co.waitOn as WaitForSeconds;
					if (w != null && Engine.time < w.until) return;
					var www = co.waitOn as WWW;
					if (www != null) www.Wait();
					co.waitOn = null;
				}
				if (co.stack.Count == 0) { co.done = true; break; }
				var top = co.stack.Peek();
				co.frame = Engine.frame;
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogException(e); co.done = true; break; }
				if (!more) { co.stack.Pop(); continue; }
				var cur = top.Current;
				if (cur == null) return;
				if (cur is WaitForSeconds) { ((WaitForSeconds)cur).until = Engine.time + ((WaitForSeconds)cur).seconds; co.waitOn = cur; return; }
				if (cur is IEnumerator) { co.stack.Push((IEnumerator)cur); continue; }
				// Any other yielded value, such as a Coroutine, only delays one frame: the next
				// Tick clears it. Unity waits for a yielded Coroutine to finish.
				co.waitOn = cur;
				return;
			}
			routines.Remove(co);
		}

		internal void Tick() {
			if (gameObject.activeInHierarchy)
				foreach (var co in routines.ToList()) {
					var w = co.waitOn as WaitForSeconds;
					if (co.done || (w != null && Engine.time < w.until) || (co.waitOn == null && co.frame == Engine.frame)) continue;
					Advance(co);
				}
			foreach (var inv in invokes.ToList()) {
				if (Engine.time + 1e-4f < inv.at) continue;
				if (inv.repeat > 0) inv.at += inv.repeat; else invokes.Remove(inv);
				Call(inv.method);
			}
		}

		public void Invoke(string methodName, float time) {
			invokes.Add(new Invocation { method = methodName, at = Engine.time + time });
		}
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			invokes.Add(new Invocation { method = methodName, at = Engine.time + time, repeat = repeatRate });
		}
		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
	}

	public class YieldInstruction {}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds, until;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
