using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scenes, overlays and popups by name. Each is loaded once (Application.LoadLevelAdditive), found by
/// its root object's name, and kept: leaving or closing deactivates it, a later visit reactivates it.
/// The handlers on a root hear OnEnterScene / OnWillLeaveScene / OnLeaveScene, OnEnterPopup /
/// OnLeavePopup or OnEnterUIOveray / OnLeaveUIOveray. One scene at a time, changed through the
/// transition named by TransitionName; popups stack, the top one closes first.
/// </summary>
public static class Scene {

	public static float SceneChangeTime = 0.5f;
	public static string TransitionName = "Delay";
	public static bool EnableAndroidEscapeEvent;

	static ITransition[] transitions = { new DelayTransition() };
	static Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();
	static GameObject scene;
	static List<GameObject> overlays = new List<GameObject>();
	static List<KeyValuePair<GameObject, Action<object>>> popups = new List<KeyValuePair<GameObject, Action<object>>>();
	static Queue<KeyValuePair<string, object>> changes = new Queue<KeyValuePair<string, object>>();
	static List<Camera> blocks = new List<Camera>();
	static bool changing, locked, lockedWithMsg;
	static SceneDriver driver;

	/// <summary>
	/// Locked by Lock, LockWithMsg or a scene change in progress: taps, touches and the back key are
	/// ignored.
	/// </summary>
	public static bool IsLocked { get { return locked || lockedWithMsg || changing; } }
	public static bool IsBlocked { get { return blocks.Count > 0; } }

	public static Camera SceneCamera { get { return Camera.main; } }
	public static Camera TopOverlayCamera { get { return Camera.main; } }

	public static GameObject CurrentScene() { return scene; }
	public static string CurrentSceneName() { return scene != null ? scene.name : null; }
	public static GameObject CurrentPopup() { return popups.Count > 0 ? popups[popups.Count - 1].Key : null; }

	/// <summary>
	/// The engine's entry by name: a name ending in Popup is shown as a popup, one ending in Overlay
	/// as an overlay, any other becomes the scene.
	/// </summary>
	public static void Open(string name, object param) {
		if(name.EndsWith("Popup")) ShowPopup(name, param);
		else if(name.EndsWith("Overlay")) ShowOverlay(name, param);
		else ChangeTo(name, param);
	}

	/// <summary>
	/// Queues the change; changes run one after another. The scene left hears OnWillLeaveScene at
	/// once, then OnLeaveScene when the transition has run, and the new scene OnEnterScene(param).
	/// </summary>
	public static void ChangeTo(string name, object param = null) {
		changes.Enqueue(new KeyValuePair<string, object>(name, param));
		if(!changing) {
			changing = true;
			UpdateInput();
			Driver().StartCoroutine(CoChange());
		}
	}

	static IEnumerator CoChange() {
		while(changes.Count > 0) {
			var next = changes.Dequeue();
			GameObject old = scene;
			if(old != null) old.SendMessage("OnWillLeaveScene", SendMessageOptions.DontRequireReceiver);
			yield return Transition().ShowTransitionEffect(SceneChangeTime, delegate {
				if(old != null) {
					old.SendMessage("OnLeaveScene", SendMessageOptions.DontRequireReceiver);
					old.SetActive(false);
					if(PriveLio.Context.BADManager != null) PriveLio.Context.BADManager.ShowAd(old.name, false);
				}
				scene = Load(next.Key);
				if(scene != null) scene.SendMessage("OnEnterScene", next.Value, SendMessageOptions.DontRequireReceiver);
			}, delegate {
				if(scene != null && PriveLio.Context.BADManager != null) PriveLio.Context.BADManager.ShowAd(scene.name, true);
			});
		}
		changing = false;
		UpdateInput();
	}

	static ITransition Transition() {
		foreach(var transition in transitions) if(transition.Name == TransitionName) return transition;
		return transitions[0];
	}

	public static void ShowPopup(string name, object param = null, Action<object> onClose = null) {
		GameObject popup = Load(name);
		if(popup == null) return;
		popups.RemoveAll(p => p.Key == popup);
		popups.Add(new KeyValuePair<GameObject, Action<object>>(popup, onClose));
		popup.SendMessage("OnEnterPopup", param, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Closes the top popup and hands result to the onClose it was shown with.
	/// </summary>
	public static void ClosePopup(object result = null) {
		if(popups.Count == 0) return;
		var top = popups[popups.Count - 1];
		popups.RemoveAt(popups.Count - 1);
		top.Key.SendMessage("OnLeavePopup", SendMessageOptions.DontRequireReceiver);
		top.Key.SetActive(false);
		if(top.Value != null) top.Value(result);
	}

	/// <summary>
	/// An overlay stays over every scene once shown; showing it again does nothing.
	/// </summary>
	public static void ShowOverlay(string name, object param = null) {
		GameObject overlay = Load(name);
		if(overlay == null || overlays.Contains(overlay)) return;
		overlays.Add(overlay);
		overlay.SendMessage("OnEnterUIOveray", param, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Sends the message to every shown scene, overlay and popup object that has a T.
	/// </summary>
	public static void SendMessage<T>(string method, object arg = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) where T : Component {
		foreach(var root in new List<GameObject>(loaded.Values)) {
			if(!root.activeInHierarchy) continue;
			foreach(var component in root.GetComponentsInChildren<T>()) component.gameObject.SendMessage(method, arg, options);
		}
	}

	public static void Lock() { locked = true; UpdateInput(); }
	public static void Unlock() { locked = false; UpdateInput(); }

	public static void LockWithMsg(string msg) {
		Debug.Log("[" + msg + "]");
		lockedWithMsg = true;
		UpdateInput();
	}

	public static void UnlockWithMsg() { lockedWithMsg = false; UpdateInput(); }

	/// <summary>
	/// Input stays blocked until each BlockWithMsg is matched by an UnBlock of the same camera.
	/// </summary>
	public static void BlockWithMsg(string msg, Camera cam) {
		Debug.Log("[" + msg + "]");
		blocks.Add(cam);
		UpdateInput();
	}

	public static void UnBlock(Camera cam) { blocks.Remove(cam); UpdateInput(); }

	/// <summary>
	/// The back key goes to the top popup, else to the current scene.
	/// </summary>
	internal static void Escape() {
		if(!EnableAndroidEscapeEvent || IsLocked || IsBlocked) return;
		GameObject target = CurrentPopup() ?? scene;
		if(target != null) target.SendMessage("OnEscape", SendMessageOptions.DontRequireReceiver);
	}

	static void UpdateInput() {
		tk2dUIItem.inputEnabled = !IsLocked && !IsBlocked;
	}

	static GameObject Load(string name) {
		GameObject root;
		if(!loaded.TryGetValue(name, out root)) {
			Application.LoadLevelAdditive(name);
			root = GameObject.Find(name);
			if(root == null) return null;
			loaded[name] = root;
		}
		root.SetActive(true);
		return root;
	}

	static SceneDriver Driver() {
		if(driver == null) driver = new GameObject("SceneManager").AddComponent<SceneDriver>();
		return driver;
	}
}

/// <summary>
/// Runs Scene's transitions and watches the back key each frame.
/// </summary>
class SceneDriver : MonoBehaviour {
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape)) Scene.Escape();
	}
}

/// <summary>
/// Waits the given time, then the old scene is left and the new one entered.
/// </summary>
public class DelayTransition : ITransition {
	public string Name { get { return "Delay"; } }

	public IEnumerator ShowTransitionEffect(float duration, Action onDidLeaveScene, Action onDidEnterScene) {
		yield return new WaitForSeconds(duration);
		if(onDidLeaveScene != null) onDidLeaveScene();
		if(onDidEnterScene != null) onDidEnterScene();
	}
}
