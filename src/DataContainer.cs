using System.IO;
using UnityEngine;

/// <summary>
/// Holds the shipped content (Resources/content), read once through DataBuilder on first use.
/// </summary>
public class DataContainer<T> where T : class {

	static T data;

	public static T Data {
		get {
			if(data == null) {
				byte[] bytes = Resources.Load<TextAsset>("content").bytes;
				data = (T)new DataBuilder().Deserialize(new MemoryStream(bytes), null, typeof(T));
			}
			return data;
		}
	}
}
