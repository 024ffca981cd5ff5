using UnityEngine;

/// <summary>
/// A button whose items fall out in a row to one side when it is opened, and fold back when closed.
/// </summary>
public class tk2dUIWaterFall : MonoBehaviour {

	public GameObject[] items;
	public WATERFALL_SIDE side = WATERFALL_SIDE.DOWN;
	public float spacing = 1.5f;

	bool opened;

	public bool IsOpened {
		get { return opened; }
		set {
			opened = value;
			Vector3 step = side == WATERFALL_SIDE.LEFT ? -Vector3.right : side == WATERFALL_SIDE.RIGHT ? Vector3.right
				: side == WATERFALL_SIDE.UP ? Vector3.up : -Vector3.up;
			for(int i = 0; i < items.Length; i++) {
				items[i].transform.localPosition = step * spacing * (i + 1);
				items[i].SetActive(opened);
			}
		}
	}

	/// <summary>
	/// The button's click opens or closes it.
	/// </summary>
	void OnClick() {
		IsOpened = !IsOpened;
	}
}
