/*
 * Drives the title menu. On entry it subscribes to inventory changes, shows the mode buttons,
 * resets their particle effects, starts the intro music, drops the top icons, restores the default
 * background, zooms in, hides the expansion button while its first level is locked, and checks the
 * daily reward. Each mode button locks the scene and runs a 1.2 s effect coroutine, and its
 * callback then sets the shared package table and game mode before changing scene. OnLeaveScene
 * removes the inventory subscription and resets the effects.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;

using Data;

using Holoville.HOTween;

public class IntroSceneHandler : MonoBehaviour, IHandlerBase, IGameScene {
	
	public tk2dSprite store;
	public tk2dSprite achieve;
	public GameObject btnExpansion;
	public GameObject btnClassic;
	public GameObject btnArcade;
	public GameObject arcadeLockIcon;
	public GameObject iceCrash;
	public GameObject btnClassicEffect;
	public GameObject btnExpansionEffect;
	public GameObject btnArcadeEffect;
	public tk2dTextMesh text;

	private Vector3 btnClassicOrgPos;
	private Vector3 btnArcadeOrgPos;

	#region MonoBehaviour implementation
	void Awake() {
		// The achievement button's icon depends on which store build is running.
		if(UncleBill.storeType == PlatformContext.StoreType.GoogleStore) {
			this.achieve.spriteName = "btn_icon_googleplay";
		} else {
			this.achieve.spriteName = "btn_scoreoid";
		}
		btnClassicOrgPos = this.btnClassic.transform.localPosition;
		btnArcadeOrgPos = this.btnArcade.transform.localPosition;
	}

	void Start() {
	}
	#endregion

	#region IHandlerBase implementation
	public void DoDataExchange() {
	}
	#endregion

	#region IGameScene implementation
	public void OnEnterScene(object param) {
		Wallet.itemChangedCallback += OnChangeItem;
		this.btnClassic.SetActive (true);
		this.btnArcade.SetActive (true);
		this.btnExpansion.SetActive (true);

		InitButtonParticle();

		if(BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("intro_bgm")) {
			BMSoundHelper.PlayBGM("intro_bgm");
		}

		this.store.GetComponent<TopUIEffect>().Drop (false);
		this.achieve.GetComponent<TopUIEffect>().Drop (false);

		SingletonMonoBehaviour<BGHandler>.Instance.ChangeDefaultBG();

		GetComponent<ZoomInOutEffect>().ZoomIn();

		// The expansion button appears only when the first expansion level is unlocked;
		// OnChangeItem repeats this check after an "all_packages" purchase.
		if(DataContainer<Root>.Data.packageExpansions.packages[0].levelTables.levels[0].record.locked)
			btnExpansion.SetActive(false);
		else
			btnExpansion.SetActive(true);

		Scene.SendMessage<SettingOverlayHandler>("ShowSettingMenu");
		Scene.SendMessage<BackOverlayHandler>("HideBack", null, SendMessageOptions.DontRequireReceiver);

		this.DailyReward();
	}

	void OnWillLeaveScene() {
		GetComponent<ZoomInOutEffect>().ZoomOut();

		this.store.GetComponent<TopUIEffect>().Drop (true);
		this.achieve.GetComponent<TopUIEffect>().Drop (true);
	}

	public void OnLeaveScene() {
		Wallet.itemChangedCallback -= OnChangeItem;
		InitButtonParticle();
	}
	#endregion

	void OnClickRestore() {
		Scene.ShowPopup("HintPopup");
	}
	
	void OnAuthenicated(object success) {
		
	}

	void OnClickAchieve() {
		if(Social.localUser.authenticated) {
			Social.ShowAchievementsUI();
		} else {
			Scene.BlockWithMsg("Loading...", Scene.SceneCamera);
			// After a successful sign-in, achievements are processed for every classic package
			// before the UI opens. A failed sign-in only removes the loading block.
			Social.localUser.Authenticate(delegate(bool success) {
				Scene.UnBlock(Scene.SceneCamera);
				if(success) {
					foreach (var package in DataContainer<Root>.Data.packageTables.packages) {
						PuzzlePlaySceneHandler.ProcessAchievement(package);
					}
					Social.ShowAchievementsUI();
					Social.localUser.Authenticate(null);
				}
			});
		}
	} 

	void OnClickClassic() {		
		Scene.Lock();
		StartCoroutine(CoButtonEffect(btnClassic, btnClassicEffect, delegate {
			// Classic and expansion both open PackageScene in gameMode 0, differing only in which
			// table becomes currentPackageTables, the table PackageSceneHandler reads.
			DataContainer<Root>.Data.currentPackageTables = DataContainer<Root>.Data.packageTables;
			PuzzleCtrl.gameMode = 0;
			Scene.ChangeTo("PackageScene");
		}));
	}

	void OnClickExpansion() {
		Scene.Lock();
		StartCoroutine(CoButtonEffect(btnExpansion, btnExpansionEffect, delegate {
			DataContainer<Root>.Data.currentPackageTables = DataContainer<Root>.Data.packageExpansions;
			PuzzleCtrl.gameMode = 0;
			Scene.ChangeTo("PackageScene");
		}));
	}

	void OnClickArcade() {
		Scene.Lock();
		StartCoroutine(CoButtonEffect(btnArcade, btnArcadeEffect, delegate {
			// Arcade sets gameMode 1 and goes straight to the play scene, without any package
			// selection.
			PuzzleCtrl.gameMode = 1;
			Scene.ChangeTo("ArcadePlayScene");
		}));
	}

	void OnEscape() {
		Platform.SystemAlert(Locale.GetString("popup_back_title"), Locale.GetString("popup_back_context"),
		                     Locale.GetString("popup_common_btn_yes"), Locale.GetString("popup_common_btn_no"),
		                     delegate(bool isOK) {
			// The application quits only if the player confirms.
			if(isOK) Application.Quit();
		});
	}

	void OnChangeItem(InventoryItem item, int count) {
		if(item.id == "all_packages") {
			if(DataContainer<Root>.Data.packageExpansions.packages[0].levelTables.levels[0].record.locked)
				btnExpansion.SetActive(false);
			else
				btnExpansion.SetActive(true);
		}
	}

	void DailyReward() {
		// The "none" default marks a player who was never rewarded, so the popup shows at once.
		string lastRewardString = PlayerPrefs.GetString("dailyRewardDate", "none");
		if(lastRewardString == "none") {
			Scene.ShowPopup("DailyRewardPopup");
		} else {
			DateTime lastRewardTime = new DateTime();
			DateTime now = DateTime.Now;
			TimeSpan timeCheck;
			if(DateTime.TryParse(lastRewardString, out lastRewardTime)) {
				timeCheck = now - lastRewardTime;
			} else {
				// An unparsable date is treated as exactly one day elapsed, so the popup still
				// shows.
				timeCheck = now - now.AddDays(-1);
			}

			// TimeSpan.Days counts whole days: 23 hours gives 0 and no popup, while 25 hours gives
			// 1.
			if(timeCheck.Days >= 1) {
				Notification.UnRegister();
				Scene.ShowPopup("DailyRewardPopup");
			}
		}
	}

	void OnClickRate() {
		UncleBill.OpenStore();
		DataContainer<Root>.Data.options.record.isWriteReview = true;
		DataContainer<Root>.Data.options.SaveContext();
	}

	void OnClickSendFeedback() {
		NativeInterface.SendFeedback("feedback@puzzlestudio.example");
	}

	/// <summary>
	/// Hides the pressed button and plays its effect. After 1.2 s it releases the Scene.Lock taken
	/// by the click handler, then runs the callback.
	/// </summary>
	IEnumerator CoButtonEffect(GameObject button, GameObject buttonEffect, Action callback) {
		button.SetActive(false);
		buttonEffect.GetComponent<ButtonParticle>().ShowEffect();

		yield return new WaitForSeconds(1.2F);
		Scene.Unlock();

		if(callback != null) callback();

		yield break;
	}

	/// <summary>
	/// Called on both entry and leave, so a button whose effect played earlier starts from a reset
	/// effect next time.
	/// </summary>
	void InitButtonParticle() {
		btnClassicEffect.GetComponent<ButtonParticle>().ResetEffect();
		btnArcadeEffect.GetComponent<ButtonParticle>().ResetEffect();
		btnExpansionEffect.GetComponent<ButtonParticle>().ResetEffect();
	}

	void OnClickLogo() {
	}
	
	void SetCurrentDataSetText() {
	}
}
