using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// Fades of the alpha of sprites, texts and materials. A GameObject fades its own sprite (else its
/// text, else its renderer's material); a Transform fades every sprite and text below it, shown or not.
/// </summary>
public static class FadeExtensions {

	public static void FadeIn(this Transform t, float time, float delay = 0f) {
		foreach(var target in Targets(t)) Fade(target, time, delay, 0f, 1f, null);
	}

	public static void FadeOut(this Transform t, float time, float delay = 0f) {
		foreach(var target in Targets(t)) Fade(target, time, delay, -1f, 0f, null);
	}

	public static Tweener FadeIn(this Material mat, float time, float delay = 0f) {
		return Fade(mat, time, delay, 0f, 1f, null);
	}

	public static Tweener FadeOut(this Material mat, float time, float delay = 0f) {
		return Fade(mat, time, delay, -1f, 0f, null);
	}

	/// <summary>
	/// Turns the object on and fades it from clear to alpha.
	/// </summary>
	public static Tweener FadeIn(this GameObject go, float time, float alpha) {
		go.SetActive(true);
		return Fade(Target(go), time, 0f, 0f, alpha, null);
	}

	public static Tweener PopupFadeIn(this GameObject go, float time) {
		return go.FadeIn(time, 1f);
	}

	/// <summary>
	/// deactivateAtEnd turns the object off when the fade ends.
	/// </summary>
	public static Tweener FadeOut(this GameObject go, float time, bool deactivateAtEnd) {
		return Fade(Target(go), time, 0f, -1f, 0f, () => {
			if(deactivateAtEnd) go.SetActive(false);
		});
	}

	static object Target(GameObject go) {
		return (object)go.GetComponent<tk2dSprite>() ?? (object)go.GetComponent<tk2dTextMesh>() ?? go.renderer.material;
	}

	static System.Collections.Generic.List<object> Targets(Transform t) {
		var list = new System.Collections.Generic.List<object>(t.GetComponentsInChildren<tk2dSprite>(true));
		list.AddRange(t.GetComponentsInChildren<tk2dTextMesh>(true));
		return list;
	}

	/// <summary>
	/// from below 0 starts from the current alpha.
	/// </summary>
	static Tweener Fade(object target, float time, float delay, float from, float to, TweenDelegate.TweenCallback onComplete) {
		var sprite = target as tk2dSprite;
		var text = target as tk2dTextMesh;
		var mat = target as Material;
		Color color = sprite != null ? sprite.color : text != null ? text.color : mat.color;
		if(from >= 0f) {
			color.a = from;
			if(sprite != null) sprite.color = color; else if(text != null) text.color = color; else mat.color = color;
		}
		color.a = to;
		return HOTween.To(target, time, new TweenParms().Prop("color", color).Delay(delay).OnComplete(onComplete));
	}
}
