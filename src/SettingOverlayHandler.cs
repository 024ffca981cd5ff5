/*
 * Settings overlay with BGM, SFX and alarm toggles. Each *Off object is the off indicator and is
 * shown when its setting is disabled. On entry it reads the Sound flags and the saved alarm
 * option; clicks flip the BMSoundHelper flags or the alarm option and refresh the indicator.
 */
using UnityEngine;

public class SettingOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay {
	
	public tk2dSprite bgm;
	public tk2dSprite sfx;
	public tk2dSprite alarm;
	
	public TopUIEffect setting;
	
	public GameObject bgmOff;
	public GameObject sfxOff;
	public GameObject alarmOff;
	
	public void DoDataExchange() {}
	
	public void OnEnterUIOveray(object param) {
		if(Sound.EnableBGM) {
			bgmOff.SetActive(false);
		} else {
			bgmOff.SetActive(true);
		}
		
		if(Sound.EnableSFX) {
			sfxOff.SetActive(false);
		} else {
			sfxOff.SetActive(true);
		}
		
		if(DataContainer<Data.Root>.Data.options.record.enableAlarm) {
			alarmOff.SetActive(false);
		} else {
			alarmOff.SetActive(true);
		}
	}
	
	public void OnLeaveUIOveray() {
	}
	
	void OnClickBGM() {
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		
		if(BMSoundHelper.EnableBGM) {
			// Turning BGM on restarts the track for the current scene: play_bgm in the two play
			// scenes and intro_bgm elsewhere. Turning it off only updates the indicator here.
			if((Scene.CurrentSceneName() == "PuzzlePlayScene") || (Scene.CurrentSceneName() == "ArcadePlayScene")) {
				BMSoundHelper.PlayBGM("play_bgm", 0, true, true);
			} else {
				BMSoundHelper.PlayBGM("intro_bgm", 0, true, true);
			}
		}
		
		if(BMSoundHelper.EnableBGM) {
			bgmOff.SetActive(false);
		} else {
			bgmOff.SetActive(true);
		}
	}

	void OnClickSFX() {
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		
		if(BMSoundHelper.EnableSFX) {
			sfxOff.SetActive(false);
		} else {
			sfxOff.SetActive(true);
		}
	}

	void OnClickQnA() {	
		PriveLio.NativeInterface.SendFeedback("support@example.com");
	}

	void OnClickAlarm() {
		// The alarm choice is saved first, then notifications are registered or unregistered to
		// match it.
		DataContainer<Data.Root>.Data.options.record.enableAlarm = !DataContainer<Data.Root>.Data.options.record.enableAlarm;
		DataContainer<Data.Root>.Data.options.SaveContext();
		
		if(DataContainer<Data.Root>.Data.options.record.enableAlarm) {
			alarmOff.SetActive(false);
		} else {
			alarmOff.SetActive(true);
		}
		
		if(DataContainer<Data.Root>.Data.options.record.enableAlarm) {
			Notification.Register(false);
		} else {
			Notification.UnRegister();
		}
	}
	
	void ShowSettingMenu() {
		setting.Drop(false);
	}
	
	void HideSettingMenu() {
		// Also marks the waterfall menu closed so its state matches the hidden menu.
		setting.Drop(true);
		setting.gameObject.GetComponent<tk2dUIWaterFall>().IsOpened = false;
	}
}
