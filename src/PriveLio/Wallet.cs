/*
 * Keeps the player's coin balance and item counts. A static Wallet facade forwards each call to
 * one WalletInstance and returns a default (null, 0, false or empty) when none is set. An instance
 * is built from the context's consumable items and then loaded from PlayerPrefs or the Playtomic
 * cloud. Access before loading logs an error but still proceeds. Loads, gains, refunds and uses
 * raise static events for listeners, and gains (except restores) and uses are logged through
 * DWATTHelper. State persists as a balance int plus a flat list that alternates item id and count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

namespace PriveLio
{
	[Serializable]
	public class InventoryItem
	{
		public string id;
		public string name;
		public int count;
		public bool consumable;
		public bool hidden;

		public InventoryItem()
		{
			this.id = string.Empty;
			this.name = string.Empty;
			this.count = 0;
			this.consumable = false;
			this.hidden = true;
		}
		/// <summary>
		/// Copies metadata from the context's definition of this id. For an unknown id, only the id
		/// is set, and the rest stays at language defaults: name null, count 0, not hidden.
		/// </summary>
		public InventoryItem(string _id)
		{
			InventoryItem temp = Context.UncleBill.GetInventoryItemByID(_id);
			if (temp == null) {
				this.id = _id;
				return;
			}
			this.id = temp.id;
			this.name = temp.name;
			this.consumable = temp.consumable;
			this.hidden = temp.hidden;
			// A negative definition count marks an infinite item, and storing int.MaxValue keeps
			// IsInfinite true.
			if (temp.count < 0) {
				this.count = int.MaxValue;
			}
			else {
				this.count = temp.count;
			}
		}
		/// <summary>
		///  -1  은 무한 아이템
		/// </summary>
		public bool IsInfinite { get { return count == int.MaxValue || count < 0; } }
	}

	[Serializable]
	public class Price {
		public string name;
		public string priceID;

	}

	public static class Wallet
	{
		private static WalletInstance _current;
		public static WalletInstance current {
			get { 
				// The getter logs an error but still returns null, and every facade member checks
				// for null before forwarding.
				if (_current == null) {
					Debug.LogError("Wallet.current is null");
				}
				return _current; 
			}
			set {
				// Swapping wallets saves the outgoing one first if it was loaded, so its changes
				// reach storage.
				if (_current != null && _current.loaded) {
					_current.Save();
				}
				_current = value;
			}
		}

		/// <summary>
		/// The int is a signed change for gains, uses and refunds, but during loading it is the new
		/// absolute count.
		/// </summary>
		public static event Action<InventoryItem, int> itemChangedCallback;
		public static event Action<int> coinCallback;

		public static event Action loadingDoneCallback;

		public static bool IsValid()
		{
			// Only Load sets the loaded flag, so this stays false after LoadFromPlaytomic alone.
			return _current != null && _current.loaded == true;
		}
		public static void FireItemChangedEvent(InventoryItem item, int count)
		{
			// Events are suppressed while no current wallet is set, even when handlers are
			// subscribed.
			if (_current != null)
			{
				if (itemChangedCallback != null)
					itemChangedCallback(item, count);
            }
		}
		public static void FireCoinEvent(int earned)
		{
			if (_current != null)
			{
				if (coinCallback != null)
					coinCallback(earned);
			}
		}
		public static void FireLoadingDoneEvent()
		{
			if (_current != null) {
				if (loadingDoneCallback != null)
					loadingDoneCallback();
			}
		}

		public static bool Save()
		{
			if (current != null)
				return current.Save();
			return false;
		}

		public static InventoryItem Get(string id)
		{
			if (current != null)
				return current.Get(id);
            return null;
		}

		public static int GetItemCount(string id)
		{
			if (current != null)
				return current.GetItemCount(id);
            return 0;
		}

		public static void GainGameMoney(int earned, string where = null)
		{
			if (current != null)
				current.GainGameMoney(earned, where);
		}

		public static void Gain(ShopItem newItem, string where = null)
		{
			if (current != null)
				current.Gain(newItem, where);
		}

		public static void Gain(string inventoryItemId, int count, string where = null)
		{
			if (current != null)
				current.Gain(inventoryItemId, count, where);
		}
		public static bool Use(string id, int count = 1, string where = null)
		{
			if (current != null)
				return current.Use(id, count, where);
            return false;
		}
		public static void Refund(ShopItem newItem)
		{
			if (current != null)
				current.Refund(newItem);
		}

		public static List<InventoryItem> inventory
		{
			get
			{
				// Returns the instance's own list rather than a copy, so changes made through it
				// alter the wallet.
				if (current != null)
					return current.inventory;
                return null;
			}
		}

		public static int balance
		{
			get
			{
				if (current != null)
					return current.balance;
                return 0;
			}
		}
		public static string balanceString
		{
			get
			{
				if (current != null)
					return current.balanceString;
                return string.Empty;
			}
		}
		public static bool hasNonConsumable
		{
			get {
				if (current != null)
					return current.hasNonConsumable;
                return false;
			}
		}
	}

	public class WalletInstance
	{
		private UncleBillContext _cntx;
		private int _balance;
		private List<InventoryItem> _items = new List<InventoryItem>();

		private bool _loaded;

		public WalletInstance(UncleBillContext cntx)
		{
			_cntx = cntx;
			_loaded = false;
			
			// Only consumable definitions are pre-created, each starting at its definition count.
			// Other items appear later through loading or gains.
			foreach(InventoryItem item in _cntx.inventoryItems)
			{
				if (item.consumable)
				{
					_items.Add(new InventoryItem(item.id));
				}
			}
		}
		public bool loaded { get { return _loaded; } }
		public List<InventoryItem> inventory 
		{ 
			get 
			{ 
				if (!_loaded)
					Debug.LogError("Accessing Unloaded Wallet");
				return _items; 
			}
		}

		public int balance 
		{ 
			get 
			{ 
				if (!_loaded)
					Debug.LogError("Accessing Unloaded Wallet");
				return _balance; 
			}
		}
		public string balanceString
		{ 
			get 
			{ 
				if (!_loaded)
					Debug.LogError("Accessing Unloaded Wallet");
				return string.Format("{0:N0}", balance );
			} 
		}

		/// <summary>
		/// Reads a flat list of id/count pairs: ["a", 5, "b", 2] sets a to 5 and b to 2. The list
		/// is expected to have an even length. Ids unknown to both the wallet and the context are
		/// skipped with a warning.
		/// </summary>
		private void loadInternal(int newBalance, ArrayList newInventory)
		{
			_balance = newBalance;
			if (newInventory != null)
			{
				for(int i = 0; i < newInventory.Count; i += 2)
				{
					string itemId = newInventory[i] as string;
					int count = Convert.ToInt32(newInventory[i + 1]);   // object need casting by convert
					InventoryItem item = Get(itemId);
					if (item == null)
					{
						InventoryItem contextItem = _cntx.GetInventoryItemByID(itemId);
						if (contextItem != null)
						{
							item = new InventoryItem(itemId);
							_items.Add(item);
						}
						else
						{
							Debug.LogWarning("Wallet.Load ItemID Not Found : " + itemId);
							continue;
						}
					}
					// Loaded counts overwrite the held count rather than adding to it.
					item.count = count;

					Wallet.FireItemChangedEvent(item, count);
				}
			}
			else
			{
				Debug.LogWarning("Error loading wallet_inventory");
			}

			// Fires even when the inventory list was missing, after the balance has already been
			// applied.
			Wallet.FireLoadingDoneEvent();
		}

		public bool Load()
		{
			// Sets the flag before reading, so the Get calls inside loadInternal do not log
			// unloaded-access errors. A missing balance key reads as 0.
			_loaded = true;
			int newBalance = PlayerPrefs.GetInt("wallet_balance");
			string jsonString = PlayerPrefs.GetString("wallet_inventory");
			ArrayList newInventory = jsonString.arrayListFromJson();

			loadInternal(newBalance, newInventory);
			return _loaded;
		}

		public void LoadFromPlaytomic()
		{
			Debugger.Assert(PlaytomicCloud.IsLoaded);

			int newBalance = PlaytomicCloud.IntForKey("wallet_balance");
			ArrayList newInventory = PlaytomicCloud.ObjectForKey("wallet_inventory") as ArrayList;

			// Does not set the loaded flag. If the wallet was never loaded, Get logs errors during
			// the merge and Save later refuses to write.
			loadInternal(newBalance, newInventory);
		}

		public void SaveToPlaytomic()
		{
			Debugger.Assert(PlaytomicCloud.IsLoaded);
			Debugger.Assert(_loaded);
			if (!_loaded)
			{
				Debug.LogError("Can't Save non initialized Wallet");
				return;
			}

			// Builds the same alternating id/count layout that loadInternal reads back.
			ArrayList list = new ArrayList();
			foreach(InventoryItem item in _items)
			{
				list.Add(item.id);
				list.Add(item.count);
			}

			PlaytomicCloud.SetInt("wallet_balance", _balance);
			PlaytomicCloud.SetObject("wallet_inventory", list);
		}

		public bool Save()
		{
			if (!_loaded)
			{
				Debug.LogError("Can't Save non initialized Wallet");
				return false;
			}
			// Same id/count layout as the cloud save, encoded to JSON for PlayerPrefs.
			ArrayList list = new ArrayList();
			foreach(InventoryItem item in _items)
			{
				list.Add(item.id);
				list.Add(item.count);
			}
			PlayerPrefs.SetInt("wallet_balance", _balance);
			string jsonString = MiniJSON.jsonEncode(list);
			PlayerPrefs.SetString("wallet_inventory", jsonString);

			// Writes the preferences to disk now instead of waiting for the application to quit.
			PlayerPrefs.Save();

			return true;
		}
		public InventoryItem Get(string id)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			// Linear search by id; returns null when the item is not held.
			return _items.Find(item => item.id == id);
		}

		public int GetItemCount(string id)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			InventoryItem item = _items.Find(i => i.id == id);
			if (item == null)
				return 0;
			return item.count;
		}

		public void GainGameMoney(int earned, string where)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			// A negative earned spends coins. The sign picks the log entry: positive logs a buy
			// for "iap", nothing for "restore", and an earn otherwise, while negative logs a use.
			_balance += earned;
			Wallet.FireCoinEvent(earned);

			if (earned > 0)
			{
				if (where == "iap")
				{
				    DWATTHelper.logItemBuy ("coin", earned, _balance, where) ;
				}
				else if (where != "restore")
				{
				    DWATTHelper.logItemEarn ("coin", earned, _balance, where) ;
				}
			}
			else if (earned < 0)
			{
			    DWATTHelper.logItemUse ("coin", -earned, _balance, where) ;
			}
		}

		public void Gain(ShopItem newItem, string where)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			Debug.Log("wallet.Gain : " + newItem.id);
			
			InventoryItem item = null;
			// Each reward is either coins, added to the balance, or an item, which is created on
			// its first gain.
			foreach (ShopItem.Package pack in newItem.rewards)
			{
				if (!pack.IsCoin)
				{
					item = pack.GetItem();
					if (item == null)
					{
						item = new InventoryItem(pack.itemId);
						_items.Add(item);
					}
					// An infinite reward overwrites the count. A finite reward adds only when the
					// held item is not already infinite, so 3 held plus 2 gives 5, while an
					// infinite item stays as it is.
					if (pack.IsInfinite)
					{
						item.count = pack.count;
					}
					else if (!item.IsInfinite)
					{
						item.count += pack.count;
					}
					Wallet.FireItemChangedEvent(item, pack.count);

					if (where == "iap")
					{
					    DWATTHelper.logItemBuy (item.id, pack.count, item.count, where) ;
					}
					else if (where != "restore")
					{
					    DWATTHelper.logItemEarn (item.id, pack.count, item.count, where) ;
					}

				}
				else
				{
					_balance += pack.count;
					Wallet.FireCoinEvent(pack.count);

					// The assert runs after the balance change, so a non-positive coin reward is
					// still applied.
					Debugger.Assert(pack.count > 0);
					if (where == "iap")
					{
					    DWATTHelper.logItemBuy ("coin", pack.count, _balance, where) ;
					}
					else if (where != "restore")
					{
					    DWATTHelper.logItemEarn ("coin", pack.count, _balance, where) ;
					}
				}
			}
		}

		public void Refund(ShopItem newItem)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			Debug.Log("wallet.Refund : " + newItem.id);
			
			InventoryItem item = null;
			foreach (ShopItem.Package pack in newItem.rewards)
			{
				if (!pack.IsCoin)
				{
					// Items the wallet does not hold are skipped, so a refund never creates an
					// item.
					item = pack.GetItem();
					if (item == null)
					{
						continue;
					}
					if (pack.IsInfinite)
					{
						// Refunding an infinite reward resets the item to its definition's count.
						// If the context has no definition, the count stays unchanged.
						InventoryItem contextItem = _cntx.GetInventoryItemByID(pack.itemId);
						if (contextItem != null)
						{
							item.count = contextItem.count;
						}
					}
					else if (!item.IsInfinite)
					{
						// Finite refunds floor at zero, so 2 held minus 5 refunded leaves 0.
						item.count = Mathf.Max(item.count - pack.count, 0);
					}
					Wallet.FireItemChangedEvent(item, -pack.count);
				}
				else
				{
					// Coin refunds also floor at zero, and refunds log no DWATTHelper entry.
					_balance = Mathf.Max(_balance - pack.count, 0);
					Wallet.FireCoinEvent(-pack.count);
				}
			}
		}

		public void Gain(string inventoryItemId, int count, string where)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			Debug.Log("wallet.Gain : " + inventoryItemId + "  count:" + count);

			InventoryItem item = Get(inventoryItemId);
			if (item == null)
			{
				item = new InventoryItem(inventoryItemId);
				_items.Add(item);
			}
			// An infinite held item keeps its count, but the event and the log entry still report
			// the requested change.
			if (!item.IsInfinite)
			{
				item.count += count;
			}
			Wallet.FireItemChangedEvent(item, count);

			if (where == "iap")
			{
			    DWATTHelper.logItemBuy (item.id, count, item.count, where) ;
			}
			else if (where != "restore")
			{
			    DWATTHelper.logItemEarn (item.id, count, item.count, where) ;
			}
		}

		public bool Use(string id, int count, string where)
		{
			if (!_loaded)
				Debug.LogError("Accessing Unloaded Wallet");

			InventoryItem item = Get(id);
			if (item == null)
			{
				Debug.LogError("Wallet Error : Use of non-existing item [" + id +"]");
				return false;
			}
			// An empty item fails before the infinite check. An infinite item then succeeds
			// without being decremented and raises no event.
			if (item.count == 0)
			{
				return false;
			}
			if (item.IsInfinite)
				return true;

			item.count -= count;
			// Using more than is held still succeeds and floors at zero, so 2 held with a use of 3
			// leaves 0 and returns true.
			item.count = Mathf.Max(0, item.count);
			Wallet.FireItemChangedEvent(item, -count);

			DWATTHelper.logItemUse (item.id, count, item.count, where) ;

			return true;
		}

		public bool hasNonConsumable 
		{
			get
			{
				// True when any non-consumable item has a positive count. The constructor creates
				// none, so only loading or gains can make this true.
				foreach(InventoryItem item in _items)
				{
					if (!item.consumable && item.count > 0) 
					{
						return true;
					}
				}
				return false;
			}
		}
	}

}
