// Stand-in for the 2D Toolkit (tk2d) plug-in: sprites by name, text meshes and UI buttons. It draws nothing; the host's
// `look` prints what they hold, and the host's `tap` clicks a button.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSprite : MonoBehaviour {
	static List<string> ids = new List<string>();
	public string spriteName;
	public Color color = Color.white;

	public void SetSprite(string name) { spriteName = name; }
	public int GetSpriteIdByName(string name) {
		if (!ids.Contains(name)) ids.Add(name);
		return ids.IndexOf(name);
	}
	public int spriteId {
		get { return GetSpriteIdByName(spriteName); }
		set { spriteName = ids[value]; }
	}
}

public class tk2dTextMesh : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
	public void Commit() {}
}

public class tk2dUIItem : MonoBehaviour {
	/// <summary>False while the scene manager holds input.</summary>
	public static bool inputEnabled = true;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	/// <summary>A touch released on the button: its method goes to its target with the item as argument.</summary>
	public void Click() {
		if (!inputEnabled || sendMessageTarget == null || string.IsNullOrEmpty(SendMessageOnClickMethodName)) return;
		sendMessageTarget.SendMessage(SendMessageOnClickMethodName, this, SendMessageOptions.DontRequireReceiver);
	}
}
