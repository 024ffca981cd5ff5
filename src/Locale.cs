using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The texts shown to the player, by key, from the strings file "strings". An unknown key is
/// shown as itself.
/// </summary>
public static class Locale {

	private static Dictionary<string, string> strings;

	public static string GetString(string key) {
		if(strings == null) {
			strings = JsonConvert.DeserializeObject<Dictionary<string, string>>(Resources.Load<TextAsset>("strings").text);
		}
		string text;
		return strings.TryGetValue(key, out text) ? text : key;
	}
}
