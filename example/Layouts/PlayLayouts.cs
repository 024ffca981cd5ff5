/*
 * Builds the two play scenes and the Block and BlockCrash prefabs, and registers them by name.
 * Both scenes use Board, which gives a PuzzleCtrl two hidden hint marks. Each scene then wires its
 * own handler to that control and to its texts and buttons.
 */
using UnityEngine;

/// <summary>
/// The two play scenes and the board's prefabs (IceCrash is MenuLayouts'). Each scene's board sits at the world origin, so a cell
/// (x, y) is at world ((x - 3) * 1.9, (y + 0.5) * 1.9): the host's `drag` points are board points.
/// The prefabs are kept inactive: a pooled copy wakes (Awake) when BMPool turns it on.
/// </summary>
public static class PlayLayouts {
	public static void Register() {
		Application.RegisterLevel("PuzzlePlayScene", PuzzlePlayScene);
		Application.RegisterLevel("ArcadePlayScene", ArcadePlayScene);
		Resources.Register("Block", BlockPrefab);
		Resources.Register("BlockCrash", BlockCrashPrefab);
	}

	static PuzzleCtrl Board(GameObject root) {
		var board = Ui.Obj("Board", root);
		Ui.Add<BTI>(board);
		var ctrl = Ui.Add<PuzzleCtrl>(board);
		ctrl.hintMarks = new GameObject[2];
		// Both marks are hidden children of the board, at its origin.
		for (int i = 0; i < 2; i++) {
			ctrl.hintMarks[i] = Ui.Sprite("HintMark", board, "hint_mark").gameObject;
			ctrl.hintMarks[i].SetActive(false);
		}
		return ctrl;
	}

	static void PuzzlePlayScene() {
		var root = Ui.Obj("PuzzlePlayScene");
		var h = Ui.Add<PuzzlePlaySceneHandler>(root);
		// The top bar at y 19 holds the level text and the stars. The undo and hint buttons sit
		// below it at y 17.
		var top = Ui.Obj("TopBar", root, 0, 19);
		h.levelText = Ui.Text("levelText", top, "", 0, 0);
		var undo = Ui.Button("Undo", root, root, "OnClickUndo", "btn_undo", -4, 17);
		var hint = Ui.Button("Hint", root, root, "OnClickHint", "btn_hint", 4, 17);
		h.hintCount = Ui.Text("hintCount", hint.gameObject, "", 0.8f, -0.5f);
		h.effects = new[] { Ui.Add<TopUIEffect>(undo.gameObject), Ui.Add<TopUIEffect>(top), Ui.Add<TopUIEffect>(hint.gameObject) };
		var back = Ui.Button("Back", root, root, "OnClickBack", "btn_back", -6, 19);
		h.puzzleCtrl = Board(root);
		h.moveCount = Ui.Obj("moveCount", root, 0, -2.7f);
		h.fingerText = Ui.Text("fingerText", h.moveCount, "");
		h.stars = new GameObject[3];
		// Stars are 1.5 apart around the bar's centre: i 0, 1, 2 give x -1.5, 0, 1.5, all 1.2
		// below the bar.
		for (int i = 0; i < 3; i++) h.stars[i] = Ui.Sprite("Star", top, "star", (i - 1) * 1.5f, -1.2f).gameObject;

		var tutorialObj = Ui.Obj("Tutorial", root);
		var t = Ui.Add<TutorialHandler>(tutorialObj);
		t.finger = Ui.Sprite("finger", tutorialObj, "finger").gameObject;
		t.finger.SetActive(false);
		t.mask = Ui.Sprite("mask", tutorialObj, "tutorial_mask").gameObject;
		t.mask.SetActive(false);
		// Form starts inactive and holds the curtain, text and tap button. Finger and mask start
		// hidden outside it, and TapToPlay sends OnClickAny to the TutorialHandler's object.
		t.Form = Ui.Obj("Form", tutorialObj, 0, 0, false);
		t.curtain = Ui.Sprite("curtain", t.Form, "curtain").gameObject;
		t.text = Ui.Text("text", t.Form, "", 0, 10);
		t.tapToPlay = Ui.Button("TapToPlay", t.Form, tutorialObj, "OnClickAny", "tap_to_play", 0, 6).gameObject;
		h.tutorial = t;
		Ui.Fader(root, h.levelText.gameObject, undo.gameObject, hint.gameObject, back.gameObject, h.fingerText.gameObject);
	}

	static void ArcadePlayScene() {
		var root = Ui.Obj("ArcadePlayScene");
		var h = Ui.Add<ArcadePlaySceneHandler>(root);
		h.puzzleCtrl = Board(root);
		h.deadLine = Ui.Sprite("deadLine", root, "dead_line");
		h.scoreText = Ui.Text("scoreText", root, "0", 0, 18);
		h.highScoreText = Ui.Text("highScoreText", root, "", 4, 18);
		h.pointText = Ui.Text("pointText", root, "", 0, 16.5f);
		var back = Ui.Button("Back", root, root, "OnClickBack", "btn_back", -6, 19);
		Ui.Fader(root, h.scoreText.gameObject, h.highScoreText.gameObject, back.gameObject);
	}

	static GameObject BlockPrefab() {
		// The block has no parent. Its front overlay starts hidden, and the whole prefab is turned
		// off after Block is added.
		var go = Ui.Sprite("Block", null, "ice_01").gameObject;
		Ui.Sprite("front", go, "ice_front").gameObject.SetActive(false);
		Ui.Add<Block>(go);
		go.SetActive(false);
		return go;
	}

	static GameObject BlockCrashPrefab() {
		var go = Ui.Obj("BlockCrash");
		var crash = Ui.Add<BlockCrash>(go);
		var piece = Ui.Obj("piece", go);
		Ui.Add<Renderer>(piece);
		crash.piece = Ui.Add<ParticleSystem>(piece);
		crash.smoke = Ui.Add<ParticleSystem>(Ui.Obj("smoke", go));
		crash.flash = Ui.Add<ParticleSystem>(Ui.Obj("flash", go));
		crash.powder = Ui.Add<ParticleSystem>(Ui.Obj("powder", go));
		// There are fifteen colours and materials, one per index. The colour channels cycle with
		// periods 3, 5 and 7: i 4 gives (0.5, 1, 0.67). Material names run from ice_piece_1 to
		// ice_piece_15.
		crash.colors = new Color[15];
		crash.materials = new Material[15];
		for (int i = 0; i < 15; i++) {
			crash.colors[i] = new Color((i % 3) / 2f, (i % 5) / 4f, (i % 7) / 6f);
			crash.materials[i] = new Material { name = "ice_piece_" + (i + 1) };
		}
		go.SetActive(false);
		return go;
	}
}
