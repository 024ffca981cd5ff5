using UnityEngine;

/// <summary>
/// The last awoken T is the Instance; when none is, one is made on its own object.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	static T instance;

	public static T Instance {
		get {
			if(instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return instance;
		}
	}

	protected virtual void Awake() {
		instance = this as T;
	}
}
