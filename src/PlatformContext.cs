using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The app's platform settings (app id, display name, store), read from the settings file
/// "platform".
/// </summary>
public class PlatformContext {

	public enum StoreType {
		AppStore,
		GoogleStore,
		AmazonStore
	}

	public string appID;
	public string appDisplayName;
	public StoreType storeType;

	public static PlatformContext Load() {
		return JsonConvert.DeserializeObject<PlatformContext>(Resources.Load<TextAsset>("platform").text);
	}
}
