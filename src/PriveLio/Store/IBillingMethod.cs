/*
 * Store billing contract: initialize, purchase, restore transactions, and open or search the
 * store. Results return through string callbacks, with restore giving an array.
 */
using System;
using PriveLio;

namespace PriveLio.Store
{
	/// <summary>
	/// Initialize ~ RestoreAllTransactions
	/// </summary>
	public interface IBillingMethod : IDisposable
	{		
		void Initialize(Action<string> callback );
		void Dispose();
		void Purchase(string productIdentifier, bool consumable, Action<string> callback);
		void RestoreAllTransactions(Action<string[]> callback );
		void OpenStore(string storeParam = null, bool reviewPage = false);
		void SearchStore(string keyword);
	}
}
