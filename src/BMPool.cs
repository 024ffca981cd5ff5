using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of copies of the prefabs that Resources serves by name. An abandoned copy is handed out
/// again before a new one is made.
/// </summary>
public static class BMPool {

	static Dictionary<string, List<BMRecycler>> pools = new Dictionary<string, List<BMRecycler>>();

	public static T GetItem<T>(string name, Transform parent = null) where T : Component {
		List<BMRecycler> pool;
		if(!pools.TryGetValue(name, out pool)) pools[name] = pool = new List<BMRecycler>();

		BMRecycler item = pool.Find(r => r.state == RECYCLE_STATE.ABANDONED);
		bool reused = item != null;
		if(!reused) {
			var go = (GameObject)Object.Instantiate(Resources.Load<GameObject>(name));
			item = go.GetComponent<BMRecycler>();
			pool.Add(item);
		}
		item.transform.parent = parent;
		item.state = RECYCLE_STATE.OCCUPIED;
		item.gameObject.SetActive(true);
		// A copy handed out again starts over as a new copy would.
		if(reused) item.SendMessage("Start", SendMessageOptions.DontRequireReceiver);
		return item.GetComponent<T>();
	}

	public static void Abandon(GameObject go) {
		var item = go.GetComponent<BMRecycler>();
		if(item != null) item.Release();
		else go.SetActive(false);
	}
}
