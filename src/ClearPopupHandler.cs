using UnityEngine;

public class ClearPopupHandler : ResultPopupHandler {

	public GameObject[] stars;

	public override void OnEnterPopup(object param) {
		// The param is the stars won, 0 to 3, as a boxed int.
		int count = (int)param;
		for(int i = 0; i < stars.Length; i++) {
			stars[i].SetActive(i < count);
		}
		base.OnEnterPopup(param);
	}

	void OnClickNext() {
		Close(CLEAR_POPUP_RESULT.NEXT);
	}
}
