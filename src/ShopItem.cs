using System.Collections.Generic;
using PriveLio;

/// <summary>
/// What the store sells: its id is the store's product id, and a paid purchase puts its rewards
/// in the wallet.
/// </summary>
public class ShopItem {

	/// <summary>
	/// One reward: count of the inventory item itemId, or coins when itemId is "coin". A negative
	/// count gives the item for good (infinite).
	/// </summary>
	public class Package {
		public string itemId;
		public int count;

		public bool IsCoin { get { return itemId == "coin"; } }
		public bool IsInfinite { get { return count < 0; } }

		/// <summary>
		/// The wallet's item for itemId, or null while the wallet holds none.
		/// </summary>
		public InventoryItem GetItem() {
			return Wallet.Get(itemId);
		}
	}

	public string id;
	public string name;
	public bool consumable;
	public List<Package> rewards = new List<Package>();
}
