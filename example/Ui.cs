/*
 * Small factories for objects, sprites, texts, buttons and scene faders. The layout classes use
 * them to build in code what scene files would hold.
 */
using UnityEngine;

/// <summary>
/// What a scene file would hold: objects, sprites, texts and buttons with their target and method.
/// </summary>
public static class Ui {
	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, bool active = true) {
		var go = new GameObject(name);
		// The parent is set before the position, so x and y are local to that parent.
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go) where T : Component {
		return go.AddComponent<T>();
	}

	public static tk2dSprite Sprite(string name, GameObject parent, string sprite, float x = 0, float y = 0) {
		var go = Obj(name, parent, x, y);
		// Sprites and texts both get a Renderer next to their tk2d component.
		go.AddComponent<Renderer>();
		var s = go.AddComponent<tk2dSprite>();
		s.spriteName = sprite;
		return s;
	}

	public static tk2dTextMesh Text(string name, GameObject parent, string text = "", float x = 0, float y = 0) {
		var go = Obj(name, parent, x, y);
		go.AddComponent<Renderer>();
		var t = go.AddComponent<tk2dTextMesh>();
		t.text = text;
		return t;
	}

	/// <summary>The scene's fader, with the objects it fades in and out.</summary>
	public static void Fader(GameObject root, params GameObject[] objects) {
		var fader = root.AddComponent<SceneFader>();
		fader.fadeGameObjects = objects;
		// Scene faders never fade materials.
		fader.fadeMaterials = new Material[0];
	}

	public static tk2dUIItem Button(string name, GameObject parent, GameObject target, string method, string sprite = null, float x = 0, float y = 0) {
		// With no sprite, the button is a bare object with no Renderer or tk2dSprite.
		var go = sprite != null ? Sprite(name, parent, sprite, x, y).gameObject : Obj(name, parent, x, y);
		var item = go.AddComponent<tk2dUIItem>();
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return item;
	}
}
