/*
 * Popup for an unlocked package. param must be the package name string, which maps to the sprite
 * "stage_box_" plus the lowercased name, and a reward sound plays on entry. Close and escape close
 * the popup.
 */
using UnityEngine;

public class PackageUnlockedPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {
	
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;
	
	
	public tk2dSprite packageBg;

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		var name = (string)param;
		int id = packageBg.GetSpriteIdByName("stage_box_" + name.ToLower());
		packageBg.spriteId = id;
		
		BMSoundHelper.Play("giftbox_reward");
	}
	public void OnLeavePopup() {}
	
	void OnClose(tk2dUIItem item) {
		Scene.ClosePopup();
	}
	
	void OnEscape() {
		Scene.ClosePopup();
	}
}
