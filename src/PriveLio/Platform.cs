using System;
using UnityEngine;
using PriveLio.Store;

namespace PriveLio
{
	/// <summary>
	/// The app's platform services: settings, catalog, store and wallet, and the native alert.
	/// </summary>
	public static class Platform
	{
		/// <summary>
		/// Reads the settings and the catalog, connects the store and loads the wallet.
		/// </summary>
		public static void Init()
		{
			Context.BMPlatform = PlatformContext.Load();
			Context.UncleBill = UncleBillContext.Load();
			Context.DWATT = new DWATTHelper();
			UncleBill.Init(new DeviceBilling());

			Wallet.current = new WalletInstance(Context.UncleBill);
			Wallet.current.Load();
		}

		public static PlatformContext Info { get { return Context.BMPlatform; } }

		/// <summary>
		/// The device's two-button dialog; callback hears true for yes.
		/// </summary>
		public static void SystemAlert(string title, string message, string yes, string no, Action<bool> callback)
		{
			NativeInterface.ShowAlert(title, message, yes, no, delegate(bool isOK) {
				SafeCallback(callback, isOK);
			});
		}

		/// <summary>
		/// Calls back if there is a callback; a fault in it is logged, not passed to the caller.
		/// </summary>
		public static void SafeCallback(Action<bool> callback, bool result)
		{
			if (callback == null)
				return;
			try {
				callback(result);
			}
			catch (Exception e) {
				Debug.LogError("Platform.SafeCallback : " + e);
			}
		}
	}
}
