using System;
using UnityEngine;
using PriveLio;

public class DailyRewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		// The reward is given and the day stored as the popup shows, so it shows once a day.
		Wallet.Gain("Hint", 1, "daily");
		Wallet.Save();
		PlayerPrefs.SetString("dailyRewardDate", DateTime.Now.ToString());
		// The intro removes the daily reminder before showing this popup; it comes back with the alarm.
		if(DataContainer<Data.Root>.Data.options.record.enableAlarm) {
			Notification.Register(false);
		}
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {}

	void OnEscape() {
		OnClickClose();
	}

	void OnClickClose() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });
	}
}
