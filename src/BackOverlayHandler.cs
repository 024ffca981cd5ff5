/*
 * Overlay handler whose Back click sends OnClickBack to the current scene; ShowBack and HideBack
 * drop the back effect in or out.
 */
using UnityEngine;

public class BackOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay {
	
	public TopUIEffect back;
	
	public void DoDataExchange() {}
	public void OnEnterUIOveray(object param) {
	}
	public void OnLeaveUIOveray() {
	}
	
	void ShowBack() {
		back.Drop(false);
	}
	
	void HideBack() {
		back.Drop(true);
	}
	
	void OnClickBack(tk2dUIItem item) {
		Scene.CurrentScene().SendMessage("OnClickBack");
	}
}
