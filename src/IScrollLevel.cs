/*
 * Adds to the page callbacks a per-level update that returns an enable flag.
 */
using UnityEngine;

public interface IScrollLevel : IScrollPage {
	void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
