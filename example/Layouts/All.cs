using UnityEngine;

/// <summary>
/// The engine's first scene: one root object with Director, AdManager, InputManager and BGHandler (with its two
/// sprites); the other scenes, overlays, popups and prefabs are registered for Scene and BMPool to load by name.
/// </summary>
public static class Layouts {
	public static void Register() {
		MenuLayouts.Register();
		PlayLayouts.Register();
	}

	public static GameObject FirstScene() {
		var root = Ui.Obj("Main");
		Ui.Add<Director>(root);
		Ui.Add<AdManager>(root);
		Ui.Add<InputManager>(root);
		var bg = Ui.Add<BGHandler>(root);
		bg.background = Ui.Sprite("BGTop", root, "", 0, 10);
		bg.foreground = Ui.Sprite("BGBottom", root, "", 0, -10);
		return root;
	}
}
