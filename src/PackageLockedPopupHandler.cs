/*
 * Popup that shows the star shortage. param must be a boxed int, formatted with group separators;
 * close or escape closes the popup.
 */
using UnityEngine;

public class PackageLockedPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;
	public tk2dTextMesh shortage;
	
	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		shortage.text = ((int)param).ToString("N0");
	}
	public void OnLeavePopup() {}

	
	void OnClose(tk2dUIItem item) {
		Scene.ClosePopup();
	}
	
	void OnEscape() {
		Scene.ClosePopup();
	}
}
