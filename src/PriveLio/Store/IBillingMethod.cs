using System;

namespace PriveLio.Store
{
	/// <summary>
	/// A store back end (Google Play or T store) as UncleBill drives it.
	/// </summary>
	public interface IBillingMethod
	{
		void Initialize(Action<bool> callback);
		void Purchase(string productIdentifier, bool consumable, Action<bool> callback);
		void RestoreAllTransactions(Action<bool> callback);
	}
}
