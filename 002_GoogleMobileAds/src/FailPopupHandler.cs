using UnityEngine;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {}

	void Close(CLEAR_POPUP_RESULT result) {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup((int)result); });
	}

	void OnEscape() {
		Close(CLEAR_POPUP_RESULT.BACK);
	}

	void OnClickBack() {
		Close(CLEAR_POPUP_RESULT.BACK);
	}

	void OnClickRetry() {
		Close(CLEAR_POPUP_RESULT.RETRY);
	}
}
