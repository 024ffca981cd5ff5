/*
 * Builds every menu scene, overlay and popup in code and registers each builder under its scene
 * name, along with a factory for the IceCrash prefab. Each builder makes a root object, puts the
 * scene's handler component on it and points the buttons at that root, so a click's method name
 * reaches the handler there. Popup builds the shared curtain-and-window frame. Each popup builder
 * then adds its content to the returned window and reaches the root through the window's parent.
 * Ui.Fader records which objects each scene fades.
 */
using UnityEngine;

/// <summary>
/// The menu scenes, the two overlays and the popups, as their scene files would lay them out, and the IceCrash
/// prefab.
/// </summary>
public static class MenuLayouts {
	/// <summary>
	/// Builders run only when their level or resource is requested. FailPopup and GameOverPopup
	/// both go through Result and differ only in their title sprite and handler type.
	/// </summary>
	public static void Register() {
		Application.RegisterLevel("IntroScene", Intro);
		Application.RegisterLevel("PackageScene", Packages);
		Application.RegisterLevel("StageScene", Stages);
		Application.RegisterLevel("LoadingScene", Loading);
		Application.RegisterLevel("BackOverlay", Back);
		Application.RegisterLevel("SettingOverlay", Setting);
		Application.RegisterLevel("PackageLockedPopup", PackageLocked);
		Application.RegisterLevel("ReviewPopup", Review);
		Application.RegisterLevel("TipPopup", Tip);
		Application.RegisterLevel("OpenPopup", Open);
		Application.RegisterLevel("PackageUnlockedPopup", PackageUnlocked);
		Application.RegisterLevel("ClearPopup", Clear);
		Application.RegisterLevel("FailPopup", () => Result<FailPopupHandler>("FailPopup", "try_again"));
		Application.RegisterLevel("GameOverPopup", () => {
			var h = Result<GameOverPopupHandler>("GameOverPopup", "game_over");
			// Result adds the handler to the root, so the score text has to be placed on the
			// root's Window child, one unit above the window's centre.
			h.score = Ui.Text("Score", h.transform.Find("Window").gameObject, "0", 0, 1);
		});
		Application.RegisterLevel("HintPopup", Hint);
		Application.RegisterLevel("DailyRewardPopup", DailyReward);
		// IceCrash is one object whose ParticlePlayer plays the ParticleSystem on that same
		// object. It is returned active, unlike the play prefabs.
		Resources.Register("IceCrash", () => {
			var go = Ui.Obj("IceCrash");
			Ui.Add<ParticlePlayer>(go).particleSystems = new[] { Ui.Add<ParticleSystem>(go) };
			return go;
		});
	}

	/// <summary>
	/// Scene roots get a ZoomInOutEffect. Loading, Back and Setting build their roots with Ui.Obj
	/// and get none.
	/// </summary>
	static GameObject SceneRoot(string name) {
		var root = Ui.Obj(name);
		Ui.Add<ZoomInOutEffect>(root);
		return root;
	}

	/// <summary>
	/// The particle effect starts inactive at the given point of its parent. Callers pass the same
	/// point as the button it belongs to, and its ButtonParticle plays the single ParticleSystem on
	/// its own object.
	/// </summary>
	static GameObject Effect(string name, GameObject parent, float x, float y) {
		var go = Ui.Obj(name, parent, x, y, false);
		Ui.Add<ButtonParticle>(go).particles = new[] { Ui.Add<ParticleSystem>(go) };
		return go;
	}

	/// <summary>
	/// Same as Ui.Button, but returns the GameObject instead of the tk2dUIItem, for handler fields
	/// that store objects.
	/// </summary>
	static GameObject Button(string name, GameObject parent, GameObject target, string method, string sprite, float x, float y) {
		return Ui.Button(name, parent, target, method, sprite, x, y).gameObject;
	}

	/// <summary>
	/// Every button targets the root, so its method runs on the IntroSceneHandler there. The logo
	/// is not in the fader list.
	/// </summary>
	static void Intro() {
		var root = SceneRoot("IntroScene");
		var h = Ui.Add<IntroSceneHandler>(root);
		Ui.Sprite("Logo", root, "logo", 0, 3.5f);
		// store and achieve hold the buttons' sprites. Their TopUIEffects go on those same button
		// objects.
		h.store = Ui.Button("Rate", root, root, "OnClickRate", "btn_store", -2.5f, 5.5f).GetComponent<tk2dSprite>();
		h.achieve = Ui.Button("Achieve", root, root, "OnClickAchieve", "btn_achieve", -1, 5.5f).GetComponent<tk2dSprite>();
		Ui.Add<TopUIEffect>(h.store.gameObject);
		Ui.Add<TopUIEffect>(h.achieve.gameObject);
		// Each mode button, at y 1, -0.5 and -2, has its particle effect at the same point, stored
		// next to it in the handler.
		h.btnClassic = Button("Classic", root, root, "OnClickClassic", "btn_classic", 0, 1);
		h.btnClassicEffect = Effect("ClassicEffect", root, 0, 1);
		h.btnExpansion = Button("Expansion", root, root, "OnClickExpansion", "btn_expansion", 0, -0.5f);
		h.btnExpansionEffect = Effect("ExpansionEffect", root, 0, -0.5f);
		h.btnArcade = Button("Arcade", root, root, "OnClickArcade", "btn_arcade", 0, -2);
		h.btnArcadeEffect = Effect("ArcadeEffect", root, 0, -2);
		var restore = Button("Restore", root, root, "OnClickRestore", "btn_restore", -2.5f, -5);
		var feedback = Button("Feedback", root, root, "OnClickSendFeedback", "btn_feedback", 2.5f, -5);
		Ui.Fader(root, h.store.gameObject, h.achieve.gameObject, h.btnClassic, h.btnExpansion, h.btnArcade, restore, feedback);
	}

	/// <summary>
	/// The handler is both the scroll page's listener and the click target of the arrow and unlock
	/// buttons.
	/// </summary>
	static void Packages() {
		var root = SceneRoot("PackageScene");
		var h = Ui.Add<PackageSceneHandler>(root);
		var scroll = Ui.Obj("ScrollPage", root);
		h.scrollPage = Ui.Add<tk2dUIScrollPage>(scroll);
		h.scrollPage.listener = h;
		h.arrowLeft = Button("Left", root, root, "OnClickLeft", "btn_arrow_left", -3, 0);
		h.arrowRight = Button("Right", root, root, "OnClickRight", "btn_arrow_right", 3, 0);
		h.unlockAllPackage = Button("UnlockAll", root, root, "OnClickUnlockAllPackages", "btn_unlock_all", 0, -4.5f);
		Ui.Sprite("Star", root, "icon_star", 1.5f, 5.5f);
		h.totalStarCount = Ui.Text("TotalStarCount", root, "0", 2.2f, 5.5f);

		// One page: the package's tile, a button that tells its PackageHandler.
		var tile = Ui.Button("Package", scroll, null, "OnClickPackage", "stage_box", 0, 0);
		// The tile is built with no target and then made its own target, so OnClickPackage reaches
		// the PackageHandler on the tile itself rather than the scene handler.
		tile.sendMessageTarget = tile.gameObject;
		var p = Ui.Add<PackageHandler>(tile.gameObject);
		p.background = tile.GetComponent<tk2dSprite>();
		// The lock and the play icon share the point 1.5 below the tile's centre. The needed star
		// count is a child of the lock, so hiding the lock hides the count too.
		p.locked = Ui.Sprite("Locked", tile.gameObject, "stage_lock", 0, -1.5f).gameObject;
		p.unlockStarCnt = Ui.Text("UnlockStarCnt", p.locked, "", 0.6f, 0);
		p.playIcon = Ui.Sprite("PlayIcon", tile.gameObject, "btn_play", 0, -1.5f).gameObject;
		p.playIconEffect = Effect("PlayIconEffect", tile.gameObject, 0, -1.5f);
		// The tile stays inactive and serves only as the scroll page's pagePrefab.
		tile.gameObject.SetActive(false);
		h.scrollPage.pagePrefab = tile.gameObject;
		Ui.Fader(root, scroll, h.arrowLeft, h.arrowRight, h.unlockAllPackage, h.totalStarCount.gameObject);
	}

	/// <summary>
	/// Follows the Packages pattern, with a level slot as the template. The scroll area sits 0.5
	/// below the root, and its four size values are set here.
	/// </summary>
	static void Stages() {
		var root = SceneRoot("StageScene");
		var h = Ui.Add<StageSceneHandler>(root);
		h.title = Ui.Text("Title", root, "", 0, 5.5f);
		Ui.Add<TopUIEffect>(h.title.gameObject);
		var scroll = Ui.Obj("ScrollPage", root, 0, -0.5f);
		h.scrollPage = Ui.Add<tk2dUIScrollPage>(scroll);
		h.scrollPage.listener = h;
		h.scrollPage.packageWidth = 4;
		h.scrollPage.packageHeight = 6;
		h.scrollPage.levelWidth = 1.6f;
		h.scrollPage.levelHeight = 1.6f;

		// One level slot, copied as Level1, Level2, ... on each page.
		var level = Ui.Button("Level", scroll, null, "OnClickStage", "level_btn_locked", 0, 0);
		// The slot is its own target, so OnClickStage reaches the StageHandler on the slot.
		level.sendMessageTarget = level.gameObject;
		var s = Ui.Add<StageHandler>(level.gameObject);
		s.background = level.GetComponent<tk2dSprite>();
		s.stageIndex = Ui.Text("Index", level.gameObject);
		// Three star sprites, 0.4 apart, in a row 0.5 below the slot's centre.
		var stars = Ui.Obj("Stars", level.gameObject, 0, -0.5f);
		s.stars = new[] {
			Ui.Sprite("Star1", stars, "level_star", -0.4f, 0).gameObject,
			Ui.Sprite("Star2", stars, "level_star", 0, 0).gameObject,
			Ui.Sprite("Star3", stars, "level_star", 0.4f, 0).gameObject,
		};
		level.gameObject.SetActive(false);
		h.scrollPage.levelPrefab = level.gameObject;
		Ui.Fader(root, h.title.gameObject, scroll);
	}

	/// <summary>
	/// No SceneRoot and no fader, so this scene has no zoom effect. The handler gets three dots 0.5
	/// apart to the right of the text.
	/// </summary>
	static void Loading() {
		var root = Ui.Obj("LoadingScene");
		Ui.Text("Text", root, "Loading", 0, 0);
		Ui.Add<LoadingSceneHandler>(root).loading = new[] {
			Ui.Sprite("Dot1", root, "loading_dot", 1.5f, 0).gameObject,
			Ui.Sprite("Dot2", root, "loading_dot", 2, 0).gameObject,
			Ui.Sprite("Dot3", root, "loading_dot", 2.5f, 0).gameObject,
		};
	}

	static void Back() {
		var root = Ui.Obj("BackOverlay");
		// The handler's back field holds the button's TopUIEffect, not the button itself.
		Ui.Add<BackOverlayHandler>(root).back = Ui.Add<TopUIEffect>(Button("Back", root, root, "OnClickBack", "btn_back", -3, 5.5f));
	}

	static void Setting() {
		var root = Ui.Obj("SettingOverlay");
		var h = Ui.Add<SettingOverlayHandler>(root);
		// The gear button is its own target, so OnClick goes to the tk2dUIWaterFall added to it
		// below. The four item buttons target the root and its SettingOverlayHandler.
		var setting = Button("Setting", root, null, "OnClick", "btn_setting", 3, 5.5f);
		setting.GetComponent<tk2dUIItem>().sendMessageTarget = setting;
		h.setting = Ui.Add<TopUIEffect>(setting);
		// Ui.Button without a sprite makes plain objects at the gear's centre. Each off icon below
		// is a child of its button.
		var music = Ui.Button("Music", setting, root, "OnClickBGM", "btn_bgm");
		var sound = Ui.Button("Sound", setting, root, "OnClickSFX", "btn_sfx");
		var alarm = Ui.Button("Alarm", setting, root, "OnClickAlarm", "btn_alarm");
		var qna = Button("QnA", setting, root, "OnClickQnA", "btn_qna", 0, 0);
		h.bgm = music.GetComponent<tk2dSprite>();
		h.sfx = sound.GetComponent<tk2dSprite>();
		h.alarm = alarm.GetComponent<tk2dSprite>();
		h.bgmOff = Ui.Sprite("MusicOff", music.gameObject, "icon_off").gameObject;
		h.sfxOff = Ui.Sprite("SoundOff", sound.gameObject, "icon_off").gameObject;
		h.alarmOff = Ui.Sprite("AlarmOff", alarm.gameObject, "icon_off").gameObject;
		var items = new[] { music.gameObject, sound.gameObject, alarm.gameObject, qna };
		// All four items start hidden, and the waterfall receives them in this order.
		foreach(var item in items) item.SetActive(false);
		Ui.Add<tk2dUIWaterFall>(setting).items = items;
	}

	/// <summary>
	/// A popup root: a curtain over the screen and a window that zooms in and out, with the nested
	/// fader that PopupFader needs to fade in.
	/// </summary>
	static GameObject Popup(string name) {
		var root = Ui.Obj(name);
		// The root's fader fades only the curtain plane. The window's own fader lists the window
		// itself.
		var fader = Ui.Add<PopupFader>(root);
		fader.planeBG = Ui.Add<PopupPlane>(Ui.Sprite("Curtain", root, "popup_curtain").gameObject);
		fader.fadeGameObjects = new GameObject[0];
		var window = Ui.Obj("Window", root);
		Ui.Add<PopupFader>(window).fadeGameObjects = new[] { window };
		Ui.Sprite("Frame", window, "popup_frame");
		Ui.Add<ZoomInOutEffect>(root).target = window.transform;
		// Returns the window, not the root. Every caller gets the root through
		// window.transform.parent and puts its handler and button targets there.
		return window;
	}

	static void PackageLocked() {
		var window = Popup("PackageLockedPopup");
		var root = window.transform.parent.gameObject;
		Ui.Text("Message", window, "More stars needed", 0, 1);
		// The shortage text starts empty; the handler on the root fills it in.
		Ui.Add<PackageLockedPopupHandler>(root).shortage = Ui.Text("Shortage", window, "", 0, 0);
		Button("Close", window, root, "OnClose", "btn_close", 0, -2);
	}

	static void Review() {
		var window = Popup("ReviewPopup");
		var root = window.transform.parent.gameObject;
		// The handler gets no fields. Its two buttons call OnClick_Review and OnClick_Close on it.
		Ui.Add<ReviewPopupHandler>(root);
		Ui.Text("Message", window, "Enjoying the game? Rate it!", 0, 1);
		Button("Review", window, root, "OnClick_Review", "btn_review", -1, -2);
		Button("Close", window, root, "OnClick_Close", "btn_close", 1, -2);
	}

	static void Tip() {
		var window = Popup("TipPopup");
		var root = window.transform.parent.gameObject;
		var h = Ui.Add<TipPopupHandler>(root);
		// The tip image is itself the button, so tapping the picture calls OnClickTip.
		h.tipImage = Ui.Button("Tip", window, root, "OnClickTip", "play_tip01", 0, 0).GetComponent<tk2dSprite>();
		h.tipText = Ui.Text("TipText", window, "Tap to continue", 0, -3).gameObject;
	}

	static void Open() {
		var window = Popup("OpenPopup");
		var root = window.transform.parent.gameObject;
		Ui.Text("Message", window, "New stage open!", 0, 3);
		Ui.Add<OpenPopupHandler>(root).stageImage = Ui.Button("StageImage", window, root, "OnClickStageImage", "stage_box", 0, 0).GetComponent<tk2dSprite>();
	}

	static void PackageUnlocked() {
		var window = Popup("PackageUnlockedPopup");
		var root = window.transform.parent.gameObject;
		Ui.Text("Message", window, "Package unlocked!", 0, 3);
		// The package picture is the only button, and tapping it closes the popup.
		Ui.Add<PackageUnlockedPopupHandler>(root).packageBg = Ui.Button("PackageBg", window, root, "OnClose", "stage_box", 0, 0).GetComponent<tk2dSprite>();
	}

	static void Clear() {
		var window = Popup("ClearPopup");
		var root = window.transform.parent.gameObject;
		Ui.Sprite("Title", window, "clear_title", 0, 3);
		// The stars form an arch: the middle one at y 1.8, the outer two at 1.5 and x ±1.2.
		Ui.Add<ClearPopupHandler>(root).stars = new[] {
			Ui.Sprite("Star1", window, "clear_star", -1.2f, 1.5f).gameObject,
			Ui.Sprite("Star2", window, "clear_star", 0, 1.8f).gameObject,
			Ui.Sprite("Star3", window, "clear_star", 1.2f, 1.5f).gameObject,
		};
		// Menu, Retry and Next are 1.5 apart. The two-button result popups use -1 and 1 instead.
		Button("Menu", window, root, "OnClickBack", "btn_menu", -1.5f, -2);
		Button("Retry", window, root, "OnClickRetry", "btn_retry", 0, -2);
		Button("Next", window, root, "OnClickNext", "btn_next", 1.5f, -2);
	}

	/// <summary>
	/// FailPopup and GameOverPopup: a title, Menu and Retry.
	/// </summary>
	static T Result<T>(string name, string title) where T : Component {
		var window = Popup(name);
		var root = window.transform.parent.gameObject;
		Ui.Sprite("Title", window, title, 0, 3);
		Button("Menu", window, root, "OnClickBack", "btn_menu", -1, -2);
		Button("Retry", window, root, "OnClickRetry", "btn_retry", 1, -2);
		// The handler is added after the buttons and returned, so the caller can fill its fields.
		return Ui.Add<T>(root);
	}

	static void Hint() {
		var window = Popup("HintPopup");
		var root = window.transform.parent.gameObject;
		Ui.Sprite("Icon", window, "icon_hint", -0.8f, 1);
		// The count text starts empty and sits to the right of the hint icon.
		Ui.Add<HintPopupHandler>(root).hintCount = Ui.Text("HintCount", window, "", 0.5f, 1);
		Button("Buy", window, root, "OnClickBuy", "btn_buy_hint", 0, -1);
		Button("Close", window, root, "OnClickClose", "btn_close", 0, -3);
	}

	static void DailyReward() {
		var window = Popup("DailyRewardPopup");
		var root = window.transform.parent.gameObject;
		// The handler gets no fields, and the reward line is fixed text.
		Ui.Add<DailyRewardPopupHandler>(root);
		Ui.Text("Reward", window, "Daily reward: Hint x1", 0, 1);
		Button("Close", window, root, "OnClickClose", "btn_ok", 0, -2);
	}
}
