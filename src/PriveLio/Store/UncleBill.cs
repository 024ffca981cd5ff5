using System;
using UnityEngine;

namespace PriveLio.Store
{
	/// <summary>
	/// The store: the catalog's shop items, the device's billing method, and whether the player has
	/// paid.
	/// </summary>
	public static class UncleBill
	{
		private static IBillingMethod billing;

		public static void Init(IBillingMethod method)
		{
			if (billing != null)
				billing.Dispose();
			billing = method;
			billing.Initialize(delegate(string error) {
				if (error != null)
					Debug.LogWarning("UncleBill.Init : " + error);
			});
		}

		/// <summary>
		/// A player who holds any non-consumable item has paid.
		/// </summary>
		public static bool IsRich { get { return Wallet.IsValid() && Wallet.hasNonConsumable; } }

		public static PlatformContext.StoreType storeType { get { return Context.BMPlatform.storeType; } }

		public static ShopItem GetShopItemByID(string id)
		{
			return Context.UncleBill.GetShopItemByID(id);
		}

		/// <summary>
		/// Opens the app's page in the store (storeParam names another page), or its review page.
		/// </summary>
		public static void OpenStore(string storeParam = null, bool reviewPage = false)
		{
			billing.OpenStore(storeParam ?? Context.BMPlatform.appID, reviewPage);
		}

		/// <summary>
		/// callback hears true only when the store reports the item paid.
		/// </summary>
		public static void Purchase(ShopItem item, Action<bool> callback)
		{
			billing.Purchase(item.id, item.consumable, delegate(string productId) {
				callback(productId == item.id);
			});
		}
	}
}
