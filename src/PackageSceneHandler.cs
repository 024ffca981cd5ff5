/*
 * Shows the packages of the current table, classic or expansion, as scroll pages. On entry it
 * sizes the scroll view to the package count and restores the saved page. It then sets the arrows,
 * shows the unlock-all button only for a purchasable table whose "all_packages" item is not owned,
 * and matches the background to the page. Page changes update the arrows and background and may
 * unlock the package shown. Clicking a package makes it current, saves the page and opens the
 * stage scene.
 */
using UnityEngine;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;

using Data;

public class PackageSceneHandler : MonoBehaviour, IScrollPage, IHandlerBase, IGameScene {

	public tk2dUIScrollPage			scrollPage;
	public GameObject				unlockAllPackage;
	public GameObject arrowRight;
	public GameObject arrowLeft;

	public tk2dTextMesh totalStarCount;

	#region MonoBehaviour implementation
	private void Awake() {
		Debug.Log("Awake PackageSceneHandler");
	}
	#endregion

	#region IHandlerBase implementation
	public void DoDataExchange() {
	}
	#endregion

	#region IGameScene implementation
	public void OnEnterScene(object param) {		
		Scene.ShowOverlay("BackOverlay");
		
		this.scrollPage.PageCount = DataContainer<Root>.Data.currentPackageTables.packages.Length;
		this.scrollPage.Invalidate();
		
		// A saved page outside 0 to PageCount-1, such as -1, or 5 with 4 packages, falls back to
		// the first page.
		if(DataContainer<Root>.Data.currentPackageTables.record.page < 0 ||
		   DataContainer<Root>.Data.currentPackageTables.record.page > scrollPage.PageCount - 1) {
			this.scrollPage.ChangePage(0, false, 0.5F);
		}
		else {
			this.scrollPage.ChangePage(DataContainer<Root>.Data.currentPackageTables.record.page, false, 0.5F);
		}

		SetArrow();

		if(DataContainer<Root>.Data.currentPackageTables.isIAP)
			this.unlockAllPackage.SetActive(Wallet.GetItemCount("all_packages") <= 0);
		else
			this.unlockAllPackage.SetActive(false);

		SingletonMonoBehaviour<BGHandler>.Instance.ChangeBG(DataContainer<Root>.Data.currentPackageTables.packages[scrollPage.PageIndex]);

		GetComponent<ZoomInOutEffect>().ZoomIn();

		// "N0" adds group separators and no decimals, so 1234 shows as "1,234".
		totalStarCount.text = DataContainer<Root>.Data.TotalStarCount().ToString("N0");

		Scene.SendMessage<BackOverlayHandler>("ShowBack");
	}

	void OnWillLeaveScene() {
		GetComponent<ZoomInOutEffect>().ZoomOut();
	}
	
	public void OnLeaveScene() {
	}
	#endregion

	void OnEscape() {
		Scene.ChangeTo("IntroScene");
	}

	public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex) {
		SetArrow();
		SingletonMonoBehaviour<BGHandler>.Instance.ChangeBG(DataContainer<Root>.Data.currentPackageTables.packages[pageIndex]);
		var data = DataContainer<Root>.Data.currentPackageTables.packages[pageIndex];

		// A locked pack unlocks itself once it is viewed and the total stars reach its threshold;
		// a purchasable pack has no threshold and unlocks only when bought. The visual refresh comes 0.5 s later.
		if(data.record.locked && !data.IsIAPPackage() && data.GetUnlockStarCount(DataContainer<Root>.Data) <= DataContainer<Root>.Data.TotalStarCount()) {
			Debug.Log("Unlock!");
			data.Unlock();
			TaskManager.DoSecondsAfter(() => {
				// The crash effect is placed at the page position, moved 10 units toward lower z.
				ParticlePlayer effect = BMPool.GetItem<ParticlePlayer>("IceCrash");
				Vector3 pos = page.transform.position;
				pos.z -= 10f;
				effect.transform.position = pos;
				BMSoundHelper.Play("play_click");
				PackageHandler pkgHandler = page.GetComponent<PackageHandler>(); // 이로 바로 데이터수정
				pkgHandler.SetData(data);
			}, 0.5F);
		}
	}

	public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex) {
		var pkgHandler = page.GetComponent<PackageHandler>();
		// Each page update rebinds the listener and the data to the package at pageIndex.
		pkgHandler.listener = this.gameObject;
		pkgHandler.SetData(DataContainer<Root>.Data.currentPackageTables.packages[pageIndex]);
	}

	void OnClickPackage(Data.Package data) {
		Debugger.Assert(data != null);

		DataContainer<Root>.Data.currentPackage = data;
		// Entering a package normalizes its levels and forces the first level unlocked. The
		// table's context is then saved with the current page index, so this page opens again on
		// return.
		DataContainer<Root>.Data.currentPackage.levelTables.Normalize();
		DataContainer<Root>.Data.currentPackage.levelTables.levels[0].record.locked = false;
		DataContainer<Root>.Data.currentPackageTables.record.page = scrollPage.PageIndex;
		DataContainer<Root>.Data.currentPackageTables.SaveContext();

		Scene.ChangeTo("StageScene");
	}

	void OnClickBack() {
		Scene.ChangeTo("IntroScene");
	}

	void OnClickUnlockAllPackages(tk2dUIItem item) {
		var shopItem = UncleBill.GetShopItemByID("all_packages");
		var overlayCam = Scene.TopOverlayCamera;

		Scene.BlockWithMsg("Loading...", overlayCam);
		// On success, the unlock-all button is hidden and the pages are invalidated so they
		// redraw. The block is removed whether or not the purchase succeeds.
		StoreService.ProcessBuyItem(shopItem, delegate(bool success) {
			if(success) {
				this.unlockAllPackage.SetActive(false);
				this.scrollPage.Invalidate();
			}
			Scene.UnBlock(overlayCam);
		});
	}

	void OnClickRight() {
		scrollPage.GoToNextPage();
	}

	void OnClickLeft() {
		scrollPage.GoToPrevPage();
	}

	/// <summary>
	/// With a single page, index 0 matches first and shows no arrow.
	/// </summary>
	void SetArrow() {
		int totalPage = DataContainer<Root>.Data.currentPackageTables.packages.Length;
		
		if(scrollPage.PageIndex == 0) {
			arrowRight.SetActive(totalPage > 1);
			arrowLeft.SetActive(false);
		}
		else if(scrollPage.PageIndex == totalPage-1) {
			arrowRight.SetActive(false);
			arrowLeft.SetActive(true);
		}
		else {
			arrowRight.SetActive(true);
			arrowLeft.SetActive(true);
		}
	}
}
