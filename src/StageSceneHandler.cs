/*
 * Shows the level grid for the current package: on entry it sizes the scroll pages from the level
 * count, opens the page saved in the package record and fills each slot as the scroll view asks.
 * Choosing a level makes it current and switches to the play scene with the levels-per-page count,
 * which that scene uses to save the page back.
 */
using UnityEngine;
using System;

public class StageSceneHandler : MonoBehaviour, IScrollPage, IScrollLevel, IHandlerBase, IGameScene
{
	// local
	public tk2dTextMesh title;
	public tk2dUIScrollPage scrollPage;
	int levelCountPerPage;

	// public
	public void DoDataExchange ()
	{
	}
	
	public void OnEnterScene (object param)
	{
		title.text = DataContainer<Data.Root>.Data.currentPackage.name.ToUpper ();
		
		levelCountPerPage = scrollPage.packageWidth * scrollPage.packageHeight;
		int levelCount = DataContainer<Data.Root>.Data.currentPackage.levelCount;
		// Rounds up: 40 levels at 15 per page give 2 pages plus 1 for the remaining 10.
		int pageCount = levelCount / levelCountPerPage;
		if ((levelCount % levelCountPerPage) > 0)
			pageCount ++;
		scrollPage.PageCount = pageCount;
		scrollPage.Invalidate ();
		scrollPage.ChangePage (DataContainer<Data.Root>.Data.currentPackage.record.page, false, 0.5f);
		
		title.GetComponent<TopUIEffect> ().Drop (false);

		GetComponent<ZoomInOutEffect> ().ZoomIn ();
	}
	
	void OnWillLeaveScene()
	{
		GetComponent<ZoomInOutEffect> ().ZoomOut ();
	}

	public void OnLeaveScene ()
	{
	}
	
	void OnEscape ()
	{
		title.GetComponent<TopUIEffect> ().Drop (true);
		
		Scene.ChangeTo ("PackageScene");
	}
	
	public void OnChangedPage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}
	
	public void OnUpdatePage (tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
	{
	}
	
	public void OnUpdateLevel (tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable)
	{
		// Slots past the last level on the final page are reported as disabled.
		if (levelIndex < DataContainer<Data.Root>.Data.currentPackage.levelCount) {
			StageHandler handler = level.GetComponent<StageHandler> ();
			handler.listener = gameObject;
			handler.SetData (DataContainer<Data.Root>.Data.currentPackage.levelTables.levels [levelIndex]);
			enable = true;
		} else {
			enable = false;
		}
	}
	
	void OnClickBack ()
	{
		title.GetComponent<TopUIEffect> ().Drop (true);
		
		Scene.ChangeTo ("PackageScene");
	}
	
	void OnClickStage (Data.Level data)
	{
		DataContainer<Data.Root>.Data.currentPackageTables.SaveContext ();

		DataContainer<Data.Root>.Data.currentLevel = data;
		
		title.GetComponent<TopUIEffect> ().Drop (true);
		
		Scene.ChangeTo ("PuzzlePlayScene", levelCountPerPage);
	}
}
