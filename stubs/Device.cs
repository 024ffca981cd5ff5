// Stand-in for the device's native side: the mail composer, the advertiser id, locale and app version, the system's
// two-button alert (printed, with `yes` and `no` buttons the host's `tap` answers), and BMTool's tablet check.
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PriveLio {

	public static class NativeInterface {

		public static void SendFeedback(string address) {
			Debug.Log("device: mail to " + address + " (app " + GetBundleVersion() + ")");
		}

		/// <summary>text XORed with the key's bytes, in Base64.</summary>
		public static string EncodeWithKey(string text, string key) {
			byte[] data = Encoding.UTF8.GetBytes(text);
			byte[] k = Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < data.Length; i++) data[i] ^= k[i % k.Length];
			return Convert.ToBase64String(data);
		}

		/// <summary>The device's advertiser id: stable per device.</summary>
		public static string AdvertiserIdentifier() {
			return new Guid(MD5.HashData(Encoding.UTF8.GetBytes("ad:" + SystemInfo.deviceUniqueIdentifier))).ToString();
		}

		public static string GetCurrentLocaleID() {
			string name = CultureInfo.CurrentCulture.Name;
			return name.Length > 0 ? name.Replace('-', '_') : "en_US";
		}

		public static string GetBundleVersion() {
			return typeof(NativeInterface).Assembly.GetName().Version.ToString(3);
		}

		/// <summary>Prints the dialog and shows its `yes` and `no` buttons; the answer closes it.</summary>
		public static void ShowAlert(string title, string message, string yes, string no, Action<bool> callback) {
			Debug.Log("device: alert \"" + title + "\" " + message + " [yes: " + yes + "] [no: " + no + "]");
			var dialog = new GameObject("SystemAlert");
			dialog.AddComponent<Alert>().callback = callback;
			foreach (string button in new[] { "yes", "no" }) {
				var go = new GameObject(button);
				go.transform.parent = dialog.transform;
				var item = go.AddComponent<tk2dUIItem>();
				item.sendMessageTarget = dialog;
				item.SendMessageOnClickMethodName = "OnClick";
			}
		}

		public class Alert : MonoBehaviour {
			public Action<bool> callback;

			void OnClick(tk2dUIItem item) {
				Destroy(gameObject);
				if (callback != null) callback(item.gameObject.name == "yes");
			}
		}
	}

	public static class BMTool {
		/// <summary>A screen of 7 inches or more across.</summary>
		public static bool IsTablet() {
			return Math.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi >= 7;
		}
	}
}
