using UnityEngine;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public GameObject[] stars;

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		// The param is the stars won, 0 to 3, as a boxed int.
		int count = (int)param;
		for(int i = 0; i < stars.Length; i++) {
			stars[i].SetActive(i < count);
		}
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

	void OnClickNext() {
		Close(CLEAR_POPUP_RESULT.NEXT);
	}
}
