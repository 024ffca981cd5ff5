/*
 * A popup that shows the next package's stage box sprite and zooms in on entry. Tapping the image
 * or pressing escape zooms out and closes the popup from the zoom-out callback.
 */
using UnityEngine;

public class OpenPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	
	public tk2dSprite stageImage;
	
	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		stageImage.spriteName = string.Format("stage_box_{0}", DataContainer<Data.Root>.Data.nextPackage.name.ToLower());
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {}
	
	void OnClickStageImage() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });
	}
	
	void OnEscape() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });
	}
}
