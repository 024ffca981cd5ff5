using UnityEngine;

/// <summary>
/// A pooled object: BMPool hands it out (OCCUPIED) and takes it back on Release (ABANDONED).
/// </summary>
public class BMRecycler : MonoBehaviour {

	public RECYCLE_STATE state = RECYCLE_STATE.PREPARED;

	public virtual void Release() {
		state = RECYCLE_STATE.ABANDONED;
		gameObject.SetActive(false);
	}
}
