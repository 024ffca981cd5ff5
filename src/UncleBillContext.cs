using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using PriveLio;

/// <summary>
/// The store catalog, read from the catalog file "catalog": the items a wallet can hold (a
/// consumable's count is what a new wallet starts with) and the shop items that give them.
/// </summary>
public class UncleBillContext {

	public List<InventoryItem> inventoryItems = new List<InventoryItem>();
	public List<ShopItem> shopItems = new List<ShopItem>();

	public static UncleBillContext Load() {
		return JsonConvert.DeserializeObject<UncleBillContext>(Resources.Load<TextAsset>("catalog").text);
	}

	public InventoryItem GetInventoryItemByID(string id) {
		return inventoryItems.Find(item => item.id == id);
	}

	public ShopItem GetShopItemByID(string id) {
		return shopItems.Find(item => item.id == id);
	}
}
