/*
 * Fades its objects and materials in when the scene is entered and out when it is about to be
 * left, by default over 0.3 s; materials get half the time, e.g. 0.15 s.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class SceneFader : MonoBehaviour {
	
	public GameObject[] fadeGameObjects;
	public Material[] fadeMaterials;
	
	public void OnEnterScene(object param)
	{
		FadeIn();
	}
	
	public void OnWillLeaveScene()
	{
		FadeOut ();
	}
	
	public void OnLeaveScene()
	{
	}
	
	public void FadeOut( float time = 0.3f )
	{
		Debug.Log ("fadeout : " + gameObject.name + " t :" + time);
		foreach (GameObject go in fadeGameObjects) {
			go.transform.FadeOut(time);
		}
		foreach (Material mat in fadeMaterials) {
			mat.FadeOut(time/2);
		}
	}
	
	public void FadeIn( float time = 0.3f )
	{
		Debug.Log ("fadein : " + gameObject.name + " t :" + time);
		foreach (GameObject go in fadeGameObjects) {
			go.transform.FadeIn(time);
		}
		foreach (Material mat in fadeMaterials) {
			mat.FadeIn(time/2,time/2);
		}
	}
	
}
