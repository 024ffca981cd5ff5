/*
 * Fades a popup and its contents: the background plane, the listed objects, nested PopupFaders
 * and, for a popup without nested faders, every child renderer. OnEnterPopup must run first to
 * collect these; FadeOut and FadeIn then walk them with the same timing.
 */
using UnityEngine;

public class PopupFader : MonoBehaviour {
	
	public PopupPlane planeBG;
	public GameObject[] fadeGameObjects;

	Renderer[] fadeRenderers;
	PopupFader[] popupFaders;
	
	public void OnEnterPopup(object param) {
		// GetComponentsInChildren includes this component, so a Length of 1 means there are no
		// nested faders.
		popupFaders = gameObject.GetComponentsInChildren<PopupFader>();
		if(popupFaders.Length <= 1) {
			fadeRenderers = gameObject.GetComponentsInChildren<Renderer>();
		}

		// Only a popup with nested faders fades in here.
		if(popupFaders.Length > 1) {
			FadeIn(0.3f);
		}
	}
	
	public void OnLeavePopup() {

	}

	public void FadeOut(float time=0.3f, Holoville.HOTween.Core.TweenDelegate.TweenCallback onComplete=null) {
		// onComplete goes only to the plane, so with no planeBG it is not called here.
		if(null != planeBG)
			planeBG.FadeOut(time, onComplete);
		
		foreach(var go in fadeGameObjects) {
			go.transform.FadeOut(time, 0f);
		}
		
		if(popupFaders != null && popupFaders.Length > 0) {
			foreach(var popupfader in popupFaders) {
				if(this == popupfader) continue;
				popupfader.FadeOut(time);
			}
		}
		
		if(fadeRenderers != null && fadeRenderers.Length > 0) {
			foreach(var renderer in fadeRenderers) {
				// Renderers fade over half the given time.
				renderer.material.FadeOut(time/2f);
			}
		}
	}
	
	public void FadeIn(float time=0.3f) {
		if(null != planeBG)
			planeBG.FadeIn(time);
		
		foreach(var go in fadeGameObjects) {
			go.transform.FadeIn(time, 0f);
		}
		
		if(popupFaders != null && popupFaders.Length > 0) {
			foreach(var popupfader in popupFaders) {
				if(this == popupfader) continue;
				popupfader.FadeIn(time);
			}
		}
		
		if(fadeRenderers != null && fadeRenderers.Length > 0) {
			foreach(var renderer in fadeRenderers) {
				renderer.material.FadeIn(time/2f, time/2f);
			}
		}		
	}
}
