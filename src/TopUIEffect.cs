using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A top bar item that drops into place from above, or rises out of sight and turns off.
/// </summary>
public class TopUIEffect : MonoBehaviour {

	public float height = 3f;
	public float time = 0.3f;

	Vector3 home;
	bool homeKnown;

	/// <summary>
	/// Drop(false) shows the item, Drop(true) hides it.
	/// </summary>
	public void Drop(bool up) {
		if(!homeKnown) {
			home = transform.localPosition;
			homeKnown = true;
		}
		HOTween.Kill(transform);
		Vector3 above = home + Vector3.up * height;
		if(up) {
			HOTween.To(transform, time, new TweenParms().Prop("localPosition", above).OnComplete(() => gameObject.SetActive(false)));
		} else {
			gameObject.SetActive(true);
			transform.localPosition = above;
			HOTween.To(transform, time, "localPosition", home);
		}
	}
}
