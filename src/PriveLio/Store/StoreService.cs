using System;

namespace PriveLio.Store
{
	public static class StoreService
	{
		/// <summary>
		/// Buys shopItem from the store. When it is paid, its rewards go to the wallet, which is
		/// saved before callback hears true; otherwise nothing is gained and callback hears false.
		/// </summary>
		public static void ProcessBuyItem(ShopItem shopItem, Action<bool> callback)
		{
			UncleBill.Purchase(shopItem, delegate(bool paid) {
				if (paid) {
					Wallet.Gain(shopItem, "iap");
					Wallet.Save();
				}
				Platform.SafeCallback(callback, paid);
			});
		}
	}
}
