using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// Pages side by side, pageWidth apart, one shown at a time. Each page is a copy of pagePrefab (an
/// empty object when none is set); with a levelPrefab, a page holds packageWidth x packageHeight
/// copies of it, named by their level number. The listener (an IScrollPage, or an IScrollLevel for
/// level pages) fills the pages on Invalidate and hears each page change.
/// </summary>
public class tk2dUIScrollPage : MonoBehaviour {

	public MonoBehaviour listener;
	public GameObject pagePrefab;
	public GameObject levelPrefab;
	public float pageWidth = 12f;
	public float levelWidth = 2.5f;
	public float levelHeight = 2.5f;
	public int packageWidth;
	public int packageHeight;

	int pageCount;
	int pageIndex;
	Transform content;
	List<GameObject> pages = new List<GameObject>();

	public int PageCount {
		get { return pageCount; }
		set { pageCount = value; }
	}

	public int PageIndex { get { return pageIndex; } }

	/// <summary>
	/// Makes PageCount pages and has the listener fill every page and level slot again.
	/// </summary>
	public void Invalidate() {
		if(content == null) {
			content = new GameObject("Pages").transform;
			content.parent = transform;
			content.localPosition = Vector3.zero;
		}
		while(pages.Count < pageCount) pages.Add(NewPage(pages.Count));

		var pageListener = listener as IScrollPage;
		var levelListener = listener as IScrollLevel;
		for(int i = 0; i < pages.Count; i++) {
			pages[i].SetActive(i == pageIndex && i < pageCount);
			if(i >= pageCount) continue;
			pageListener.OnUpdatePage(this, pages[i], i);
			if(levelListener == null || levelPrefab == null) continue;
			for(int j = 0; j < pages[i].transform.childCount; j++) {
				bool enable;
				GameObject level = pages[i].transform.GetChild(j).gameObject;
				levelListener.OnUpdateLevel(this, level, i, i * packageWidth * packageHeight + j, out enable);
				level.SetActive(enable);
			}
		}
	}

	GameObject NewPage(int index) {
		GameObject page = pagePrefab != null ? (GameObject)Object.Instantiate(pagePrefab) : new GameObject("Page" + (index + 1));
		page.transform.parent = content;
		page.transform.localPosition = Vector3.right * pageWidth * index;
		if(levelPrefab == null) return page;

		int perPage = packageWidth * packageHeight;
		for(int j = 0; j < perPage; j++) {
			var level = (GameObject)Object.Instantiate(levelPrefab);
			level.name = levelPrefab.name + (index * perPage + j + 1);
			level.transform.parent = page.transform;
			level.transform.localPosition = new Vector3((j % packageWidth - (packageWidth - 1) / 2f) * levelWidth,
				((packageHeight - 1) / 2f - j / packageWidth) * levelHeight, 0);
		}
		return page;
	}

	/// <summary>
	/// Shows page index (kept within the pages), sliding over time unless immediate, and tells the
	/// listener.
	/// </summary>
	public void ChangePage(int index, bool immediate, float time) {
		if(pageCount <= 0) return;
		pageIndex = Mathf.Clamp(index, 0, pageCount - 1);
		for(int i = 0; i < pages.Count; i++) pages[i].SetActive(i == pageIndex && i < pageCount);

		Vector3 to = -Vector3.right * pageWidth * pageIndex;
		HOTween.Kill(content);
		if(immediate || time <= 0f) content.localPosition = to;
		else HOTween.To(content, time, "localPosition", to);

		(listener as IScrollPage).OnChangedPage(this, pages[pageIndex], pageIndex);
	}

	public void GoToNextPage() {
		if(pageIndex < pageCount - 1) ChangePage(pageIndex + 1, false, 0.3f);
	}

	public void GoToPrevPage() {
		if(pageIndex > 0) ChangePage(pageIndex - 1, false, 0.3f);
	}
}
