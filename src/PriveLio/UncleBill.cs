/*
 * Builds the store back end on first use and caches the result of its Initialize in _initialized
 * and _supported. PrepareToOpen waits on that result; buying and restoring pass their callbacks
 * through Once. While a restore runs, Google Play purchase events feed each product into the
 * wallet through UpdateInventory.
 */
using System;
using PriveLio.Store;

namespace PriveLio
{
	/// <summary>
	/// Billing front: T store when Platform.Info.useTstore, else Google Play. Every callback is
	/// answered once. Restored non-consumable items go into the wallet.
	/// </summary>
	public static class UncleBill
	{
		static IBillingMethod _billing;
		static bool _initialized;
		static bool _supported;
		static Action<bool> _onReady;

		static IBillingMethod Billing
		{
			get
			{
				if (_billing == null)
				{
					_billing = Platform.Info.useTstore ? (IBillingMethod)new TStoreAPI() : new GooglePlayStoreAPI();
					// Initialize may answer at once or later; either way the waiting PrepareToOpen
					// callback is taken, cleared and answered here.
					_billing.Initialize(ok => {
						_initialized = true;
						_supported = ok;
						Action<bool> cb = _onReady;
						_onReady = null;
						Platform.SafeCallback(cb, ok);
					});
				}
				return _billing;
			}
		}

		public static void PrepareToOpen(Action<bool> callback)
		{
			// A second call before Initialize answers replaces the first callback, which then gets
			// no answer.
			_onReady = callback;
			// Covers the back end that is already initialized; if Initialize answered during the
			// Billing access above, _onReady is already null and nothing is answered twice.
			if (Billing != null && _initialized && _onReady != null)
			{
				_onReady = null;
				Platform.SafeCallback(callback, _supported);
			}
		}

		public static void AskForBuy(string priceID, bool consumable, Action<bool> callback)
		{
			Billing.Purchase(priceID, consumable, Once(callback));
		}

		public static void RestoreAllPurchases(Action<bool> callback)
		{
			// Google Play reports each restored product as a purchase success.
			IABAndroidManager.purchaseSucceededEvent += OnRestored;
			Action<bool> cb = Once(callback);
			Billing.RestoreAllTransactions(ok => {
				// The handler is removed when the restore ends, so later ordinary purchases are
				// not handled as restores.
				IABAndroidManager.purchaseSucceededEvent -= OnRestored;
				cb(ok);
			});
		}

		public static void UpdateInventory(string[] productIds)
		{
			foreach (string id in productIds)
			{
				ShopItem item = Platform.Info.GetShopItemByPriceID(id);
				// Only unowned non-consumables are granted, so a product restored twice adds to
				// the wallet once.
				if (item != null && !item.consumable && item.IsSellable)
					Wallet.Gain(item);
			}
		}

		static void OnRestored(string productId, string developerPayload)
		{
			UpdateInventory(new string[] { productId });
		}

		static Action<bool> Once(Action<bool> callback)
		{
			// Each call makes its own flag, so each wrapper guards a single callback.
			bool done = false;
			return ok => {
				if (done)
					return;
				done = true;
				Platform.SafeCallback(callback, ok);
			};
		}
	}
}
