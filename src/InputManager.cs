using UnityEngine;

/// <summary>
/// Hands the engine's mouse (touch) input on as three events with the world point under it.
/// Nothing is sent while the scene is locked or blocked.
/// </summary>
public class InputManager : MonoBehaviour {

	public static event Callback<Vector3> onMouseDown;
	public static event Callback<Vector3> onMousePress;
	public static event Callback<Vector3> onMouseUp;

	void Update() {
		if(Scene.IsLocked || Scene.IsBlocked) return;

		Vector3 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if(Input.GetMouseButtonDown(0)) {
			if(onMouseDown != null) onMouseDown(pos);
		} else if(Input.GetMouseButton(0)) {
			if(onMousePress != null) onMousePress(pos);
		}
		if(Input.GetMouseButtonUp(0)) {
			if(onMouseUp != null) onMouseUp(pos);
		}
	}
}
