using UnityEngine;
using Holoville.HOTween;

namespace PriveLio.Extension
{
	public static class ShakeExtension
	{
		/// <summary>
		/// Rocks the object about z by angle degrees each way over time, back to where it was.
		/// </summary>
		public static void ShakeRot(this GameObject go, float time, float angle)
		{
			Transform t = go.transform;
			HOTween.Complete(t);
			Vector3 rest = t.localEulerAngles;
			Sequence seq = new Sequence(new SequenceParms());
			float[] swings = { angle, -angle, angle / 2f, 0f };
			foreach (float swing in swings) {
				seq.Append(HOTween.To(t, time / swings.Length, "localEulerAngles", rest + Vector3.forward * swing));
			}
			seq.Play();
		}
	}
}
