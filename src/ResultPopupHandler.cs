using UnityEngine;

/// <summary>
/// The popups that end a play: each closes after its zoom-out with a CLEAR_POPUP_RESULT as int.
/// Back and the back key give BACK, Retry gives RETRY.
/// </summary>
public class ResultPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public void DoDataExchange() {}
	public virtual void OnEnterPopup(object param) {
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {}

	protected void Close(CLEAR_POPUP_RESULT result) {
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
