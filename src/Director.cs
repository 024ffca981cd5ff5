/*
 * Bootstraps the app. Awake initializes the platform. Start subscribes to inventory changes,
 * normalizes both package tables, keeps the first package unlocked, configures scene transitions,
 * and opens the intro scene with its back and settings overlays. It then sets the volumes and
 * either starts ads or hides the banner, depending on purchase state.
 */
using JsonFx.Json;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Data;

public class Director : MonoBehaviour {

	/// <summary>
	/// Classifies the player once and persists the result under "UpdateUser". If the first
	/// expansion level is already unlocked, the result is true. Otherwise, a device with
	/// "lastPlayed" and state 0 or 1 is marked 1 and returns true, and state 2 returns false. A
	/// device without "lastPlayed" is marked 2, so it stays false even after "lastPlayed" later
	/// appears.
	/// </summary>
	public static bool IsUpdateUser {
		get {
			if(!DataContainer<Root>.Data.packageExpansions.packages[0].levelTables.levels[0].record.locked) return true;
			int state = PlayerPrefs.GetInt("UpdateUser", 0);
			if(PlayerPrefs.HasKey("lastPlayed") && state <= 1) {
				if(state < 1) {
					PlayerPrefs.SetInt("UpdateUser", 1);
				}
				return true;
			} else if(PlayerPrefs.HasKey("lastPlayed") && state > 1) {
				return false;
			} else if(!PlayerPrefs.HasKey("lastPlayed")) {
				PlayerPrefs.SetInt("UpdateUser", 2);
				return false;
			}
			return false;
		}
	}

	void Awake() {
		Platform.Init();
	}

	void Start() {
		Wallet.itemChangedCallback += OnChangeItem;
		DataContainer<Root>.Data.packageTables.Normalize();
		DataContainer<Root>.Data.packageExpansions.Normalize();

		DataContainer<Root>.Data.packageTables.packages[0].Unlock(); // 첫번째 스테이지는 항상 언락
	
		Scene.SceneChangeTime = 0.2f;
		Scene.TransitionName = "Delay";
		Scene.EnableAndroidEscapeEvent = true;
		Scene.ChangeTo("IntroScene");
		Scene.ShowOverlay("BackOverlay");
		Scene.ShowOverlay("SettingOverlay");

		BMSoundHelper.VolumeMaster = 1;
		BMSoundHelper.VolumeSFX = 1;
		BMSoundHelper.VolumeBGM = 0.3F;

		if(UncleBill.IsRich == false) Context.BADManager.StartAdManager();
		else if(BannerAnchor.BannerActive) BannerAnchor.BannerActive = false;

		Handheld.StopActivityIndicator();
		DWATTLight.logEvent("LoadCompleteTime", Time.realtimeSinceStartup.ToString(), "OUT");
	}

	/// <summary>
	/// A purchase that makes UncleBill.IsRich true tears down the ads and the banner. The
	/// "all_packages" item unlocks every expansion package.
	/// </summary>
	void OnChangeItem(InventoryItem item, int count) {
		if(UncleBill.IsRich == true) {
			Context.BADManager.DestroyAdManager();
			if(BannerAnchor.BannerActive) BannerAnchor.BannerActive = false;
		}
		if(item.id == "all_packages") {
			foreach (var package in DataContainer<Root>.Data.packageExpansions.packages) {
				package.Unlock();
			}
		}
	}
}
