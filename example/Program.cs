/*
 * Runs the game from standard input. After registering layouts and loading the first scene, it
 * reads one command per line, echoes it, acts on it and advances the engine at least one frame.
 * tap, key, Alert and Root together imitate input blocking: a visible alert or the top popup takes
 * every tap, and an alert also swallows keys.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: creates the first scene, runs frames and turns typed lines into touches and keys.
/// Settings: PLAYERPREFS (the prefs file), AD_CONFIG_URL (where AdManager fetches its configuration).
/// </summary>
public static class Program {
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	public static void Main() {
		// Invariant culture on every thread, so drag coordinates are parsed, and positions
		// printed, with a dot as the decimal separator whatever the locale.
		CultureInfo.DefaultThreadCurrentCulture = Inv;
		CultureInfo.CurrentCulture = Inv;
		AdManager.configurationURL = Environment.GetEnvironmentVariable("AD_CONFIG_URL") ?? "http://127.0.0.1:8765/ad_manager.php";
		Engine.Reset();
		Layouts.Register();
		Engine.Load(() => Layouts.FirstScene());
		Engine.Step();
		string line;
		// Stops at end of input or when the game quits. Blank lines and lines starting with # are
		// skipped without an echo.
		while (!Application.isQuitting && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			Exec(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		Engine.Quit();
		Console.WriteLine("quit");
	}

	static float F(string s) { return float.Parse(s, Inv); }

	static void Exec(string[] args) {
		switch (args[0]) {
		case "tap":
			// The name is matched as a slash-separated path, and only active objects with a
			// tk2dUIItem count.
			var items = Engine.Active().Where(go => go.MatchesPath(args[1].Split('/')))
				.Select(go => go.GetComponent<tk2dUIItem>()).Where(i => i != null).ToList();
			var modal = Alert() ?? Scene.CurrentPopup();
			// Among several matches, the last one under the modal root wins, otherwise the last
			// one overall, which is then refused if a modal is open. With no modal, any match is
			// clicked.
			var item = items.LastOrDefault(i => Root(i.gameObject) == modal) ?? items.LastOrDefault();
			if (item == null) Console.WriteLine("no active button " + args[1]);
			else if (modal != null && Root(item.gameObject) != modal) Console.WriteLine(args[1] + " is under " + modal.name);
			else item.Click();
			Engine.Step();
			break;
		case "drag":
			var from = new Vector3(F(args[1]), F(args[2]), 0);
			var to = new Vector3(F(args[3]), F(args[4]), 0);
			Input.HostMouse(from, true);
			Engine.Step();
			// Press at the start, five moves in 1/5 steps, then release: seven frames in all. From
			// (0,0) to (5,0), the pointer visits x 1, 2, 3, 4, 5.
			for (int i = 1; i <= 5; i++) { Input.HostMouse(Vector3.Lerp(from, to, i / 5f), true); Engine.Step(); }
			Input.HostMouse(to, false);
			Engine.Step();
			break;
		case "key":
			var alert = Alert();
			if (alert != null) Console.WriteLine("key " + args[1] + " is under " + alert.name);
			else if (args[1] == "escape") Input.HostKey(KeyCode.Escape);
			Engine.Step();
			break;
		case "wait":
			Engine.Run(F(args[1]));
			break;
		case "away":
			Engine.Away(F(args[1]));
			Engine.Step();
			break;
		case "open":
			int number;
			// A numeric argument is passed as an int, anything else as a string, and a missing one
			// as null. For example, open StageScene 3 passes the int 3.
			object param = args.Length < 3 ? null : int.TryParse(args[2], out number) ? (object)number : args[2];
			Scene.Open(args[1], param);
			Engine.Step();
			break;
		case "look":
			Look();
			break;
		default:
			Console.WriteLine("commands: tap NAME | drag X1 Y1 X2 Y2 | key escape | wait S | away S | open NAME [ARG] | look");
			break;
		}
	}

	/// <summary>The device's alert: while it shows, only its buttons take a tap and no key reaches the game.</summary>
	static GameObject Alert() {
		return Engine.Active().FirstOrDefault(go => go.GetComponent<PriveLio.NativeInterface.Alert>() != null);
	}

	/// <summary>While a popup is open, its curtain covers the screen: only the top popup's buttons take a tap.</summary>
	static GameObject Root(GameObject go) {
		while (go.transform.parent != null) go = go.transform.parent.gameObject;
		return go;
	}

	static void Look() {
		Console.WriteLine("scene: " + Scene.CurrentSceneName());
		foreach (var go in Engine.Active()) {
			int depth = 0;
			// The output is indented two spaces per ancestor.
			for (var t = go.transform.parent; t != null; t = t.parent) depth++;
			var sprite = go.GetComponent<tk2dSprite>();
			var text = go.GetComponent<tk2dTextMesh>();
			var renderer = go.GetComponent<Renderer>();
			// The alpha multiplies the sprite's or text's colour alpha by the renderer material's
			// alpha. For example, 0.5 and 0.5 print a=0.25, and an alpha of 1 prints nothing.
			float alpha = (sprite != null ? sprite.color.a : text != null ? text.color.a : 1) * (renderer != null ? renderer.material.color.a : 1);
			var p = go.transform.position;
			Console.WriteLine(new string(' ', depth * 2) + go.name
				+ (sprite != null && !string.IsNullOrEmpty(sprite.spriteName) ? " [" + sprite.spriteName + "]" : "")
				+ (text != null && text.text != "" ? " \"" + text.text.Replace("\n", "\\n") + "\"" : "")
				+ (go.GetComponent<tk2dUIItem>() != null ? " (button)" : "")
				+ string.Format(Inv, " @{0:0.##},{1:0.##}", p.x, p.y)
				+ (alpha < 1 ? string.Format(Inv, " a={0:0.##}", alpha) : ""));
		}
	}
}
