using UnityEngine;

public class GameOverPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public tk2dTextMesh score;

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		// The param is the arcade score as a boxed int.
		score.text = ((int)param).ToString("N0");
		score.Commit();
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
