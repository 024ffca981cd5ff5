/*
 * Tip popup for the current level, using sprite "play_tip0" plus num+1, so num 2 shows play_tip03.
 * tipText appears only when num is 3. Escape or a tap zooms out, then closes the popup.
 */
using UnityEngine;

public class TipPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public tk2dSprite tipImage;
	public GameObject tipText;
	
	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		tipImage.spriteName = "play_tip0" + (DataContainer<Data.Root>.Data.currentLevel.num + 1).ToString();
		tipText.SetActive((DataContainer<Data.Root>.Data.currentLevel.num + 1) == 4);
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {}
	
		
	void OnEscape() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });
	}
	
	void OnClickTip(tk2dUIItem item) {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });
	}
}
