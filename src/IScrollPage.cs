/*
 * Callbacks for a scroll page when its current page changes or updates.
 */
using UnityEngine;

public interface IScrollPage {
	void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
	void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}
