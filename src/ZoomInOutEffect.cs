using System;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Grows the target (this object when none is set) from nothing to full size, or shrinks it away.
/// </summary>
public class ZoomInOutEffect : MonoBehaviour {

	public Transform target;
	public float time = 0.2f;

	Transform Target { get { return target != null ? target : transform; } }

	public void ZoomIn() {
		HOTween.Kill(Target);
		Target.localScale = Vector3.zero;
		HOTween.To(Target, time, "localScale", Vector3.one);
	}

	/// <summary>
	/// onComplete runs once the target has shrunk away.
	/// </summary>
	public void ZoomOut(Action onComplete = null) {
		HOTween.Kill(Target);
		HOTween.To(Target, time, new TweenParms().Prop("localScale", Vector3.zero).OnComplete(() => {
			if(onComplete != null) onComplete();
		}));
	}
}
