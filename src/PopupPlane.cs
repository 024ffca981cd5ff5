/*
 * Fades the popup backdrop material between 70% black and fully transparent using HOTween.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PopupPlane : MonoBehaviour {
	
	static Color colorFill = new Color(0, 0, 0, 0.7f);
	static Color colorTrans = new Color(0, 0, 0, 0);

	public void FadeOut(float time, TweenDelegate.TweenCallback onComplete = null) {
		// Completing any running tween first stops an earlier fade from overlapping, and the color
		// is reset to the start value before tweening.
		HOTween.Complete(renderer.material);
		renderer.material.color = colorFill;
		HOTween.To(renderer.material, time, new TweenParms()
				.Prop("color", colorTrans).OnComplete(onComplete));
	}
	
	public void FadeIn(float time) {
		HOTween.Complete(renderer.material);
		renderer.material.color = colorTrans;
		HOTween.To(renderer.material, time, new TweenParms()
				.Prop("color", colorFill));
	}
}
