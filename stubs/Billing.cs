// Stand-in for the device store's in-app billing behind IBillingMethod: it answers every purchase unpaid. Only a
// test's own code may set PaysForTest; nothing at start, no setting and no environment variable does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio.Store {

	public class DeviceBilling : IBillingMethod {
		/// <summary>Set by a test itself to have purchases paid.</summary>
		public static bool PaysForTest;
		static readonly List<string> owned = new List<string>();

		public void Initialize(Action<string> callback) {
			Debug.Log("billing: store connected");
			if (callback != null) callback(null);
		}

		public void Dispose() {}

		/// <summary>callback hears the product id when it is paid, null when it is not.</summary>
		public void Purchase(string productIdentifier, bool consumable, Action<string> callback) {
			Debug.Log("billing: purchase " + productIdentifier + (PaysForTest ? ": paid" : ": not paid"));
			if (!PaysForTest) { callback(null); return; }
			if (!consumable && !owned.Contains(productIdentifier)) owned.Add(productIdentifier);
			callback(productIdentifier);
		}

		/// <summary>The non-consumables paid for.</summary>
		public void RestoreAllTransactions(Action<string[]> callback) {
			callback(owned.ToArray());
		}

		public void OpenStore(string storeParam = null, bool reviewPage = false) {
			Debug.Log("billing: store opened at " + (reviewPage ? "the review page of " : "the page of ") + storeParam);
		}

		public void SearchStore(string keyword) {
			Debug.Log("billing: store search " + keyword);
		}
	}
}
