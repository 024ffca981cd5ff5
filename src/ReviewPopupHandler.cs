/*
 * Review prompt popup. On entry it records the current local time as showReviewPopupDate and saves
 * the options before zooming in. Review opens the store review page, sets isWriteReview and saves.
 * Every exit zooms out and closes the popup from the callback.
 */
using UnityEngine;

public class ReviewPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;
	
	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		DataContainer<Data.Root>.Data.options.record.showReviewPopupDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
		DataContainer<Data.Root>.Data.options.SaveContext();
		
		GetComponent<ZoomInOutEffect>().ZoomIn();		
	}
	public void OnLeavePopup() {}
	
	void OnEscape() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });	
	}
	
	void OnClick_Close() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });		
	}
	
	void OnClick_Review() {
		PriveLio.Store.UncleBill.OpenStore(null, true);
		
		DataContainer<Data.Root>.Data.options.record.isWriteReview = true;
		DataContainer<Data.Root>.Data.options.SaveContext();
		
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup(); });				
	}
}
