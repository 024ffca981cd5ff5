/*
 * Shows the wallet's hint count and a buy button while the hint popup is open, and refreshes the
 * count whenever the wallet reports a change.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Store;

public class HintPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd {

	public tk2dTextMesh hintCount;

	public void DoDataExchange() {}
	public void OnEnterPopup(object param) {
		// Subscribed here and removed in OnLeavePopup. The two calls must stay paired, or a closed
		// popup would keep updating.
		Wallet.itemChangedCallback += OnChangeItem;
		ShowCount();
		GetComponent<ZoomInOutEffect>().ZoomIn();
	}
	public void OnLeavePopup() {
		Wallet.itemChangedCallback -= OnChangeItem;
	}

	void OnChangeItem(InventoryItem item, int count) {
		ShowCount();
	}

	void ShowCount() {
		// The count is shown as x followed by the number, for example x3.
		hintCount.text = "x" + Wallet.GetItemCount("Hint").ToString();
		hintCount.Commit();
	}

	void OnClickBuy() {
		var overlayCam = Scene.TopOverlayCamera;
		// Input is blocked with a message on the top overlay camera until the store answers. The
		// callback unblocks it whatever the outcome.
		Scene.BlockWithMsg("Loading...", overlayCam);
		// A paid purchase puts the hints in the wallet, whose change event refreshes the count.
		StoreService.ProcessBuyItem(UncleBill.GetShopItemByID("hint_pack"), delegate(bool success) {
			Scene.UnBlock(overlayCam);
		});
	}

	void OnEscape() {
		OnClickClose();
	}

	void OnClickClose() {
		GetComponent<ZoomInOutEffect>().ZoomOut(()=> { Scene.ClosePopup((int)HINT_POPUP_RESULT.NONE); });
	}
}
