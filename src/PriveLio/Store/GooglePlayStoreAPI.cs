/*
 * Adapts the Android in-app billing plugin to IBillingMethod. Initialize adds a manager component,
 * subscribes private handlers to the plugin's static events and starts billing. Each handler then
 * turns a plugin event into a true or false call on the callback stored most recently for that
 * kind of request. Purchase and RestoreAllTransactions only store their callback and start the
 * plugin request, so their results arrive later through the handlers. Dispose unsubscribes the
 * same handlers, stops the billing service and destroys the component, so it pairs with
 * Initialize.
 */
using UnityEngine;
using System;
using System.Collections;
namespace PriveLio.Store {
	public class GooglePlayStoreAPI : IBillingMethod, IDisposable {
		/// <summary>
		/// Each field keeps only the latest caller's delegate, so a second Purchase before the
		/// first result replaces it, and the pending result then goes to the newer caller.
		/// </summary>
		private Action<bool> _initializeCallback;
		private Action<bool> _restoreTransactionCallback;
		private Action<bool> _purchaseCallback;

		public void Initialize (Action<bool> callback) {
			_initializeCallback = callback;
			
			Activator.Holder.AddComponent("IABAndroidManager");
			// The handlers are attached before init is called, so the billing-supported result
			// that follows init is caught.
			IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
			IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
			IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
			IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
			IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
			IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
			
			//licence key.
			string licenceKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
			IABAndroid.init(licenceKey);
		}
		
		public void Dispose () {
			IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
			IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
			IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
			IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
			IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
			IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
			IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
			IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
			IABAndroid.stopBillingService();
			UnityEngine.Object.Destroy(Activator.Holder.GetComponent<IABAndroidManager>());

		}



		/// <summary>
		/// Only the product identifier reaches the plugin, and the consumable flag is not passed
		/// on.
		/// </summary>
		public void Purchase (string productIdentifier, bool consumable, Action<bool> callback) {
			_purchaseCallback = callback;
			IABAndroid.purchaseProduct(productIdentifier);
		}

		public void RestoreAllTransactions (Action<bool> callback) {
			_restoreTransactionCallback = callback;
			IABAndroid.restoreTransactions();
		}

		#region Event Handler
		/// <summary>
		/// Completes Initialize by passing the supported flag straight to its callback.
		/// </summary>
		private void billingSupportedEvent (bool isSupported) {
			Debug.Log("billingSupportedEvent: " + isSupported);
			Platform.SafeCallback(_initializeCallback,isSupported);
		}


		private void purchaseSucceededEvent (string productId, string developerPayload) {
			Debug.Log("purchaseSucceededEvent: " + productId);
			Platform.SafeCallback(_purchaseCallback,true);

		}


		private void purchaseCancelledEvent (string productId, string developerPayload) {
			Debug.Log("purchaseCancelledEvent: " + productId);
			Platform.SafeCallback(_purchaseCallback,false);
		}


		private void purchaseFailedEvent (string productId, string developerPayload) {
			Debug.Log("purchaseFailedEvent: " + productId);
			Platform.SafeCallback(_purchaseCallback,false);
		}
		
		/// <summary>
		/// A refund is reported to the stored purchase callback as false, the same as a cancel or a
		/// failure.
		/// </summary>
		private void purchaseRefundedEvent(string productId, string developerPayload) {
			Debug.LogWarning("purchaseRefundedEvent : "+productId);
			Platform.SafeCallback(_purchaseCallback,false);
		}

		private void transactionsRestoredEvent () {
			Debug.Log("transactionsRestoredEvent");
			Platform.SafeCallback(_restoreTransactionCallback,true);
			
		}


		private void transactionRestoreFailedEvent (string error) {
			Debug.Log("transactionRestoreFailedEvent: " + error);
			Platform.SafeCallback(_restoreTransactionCallback,false);
		}

		// note that this event only makes sense when using onePublicKey and not a dictionary of public keys
		private void purchaseSignatureVerifiedEvent ( System.Collections.Hashtable hashTable) {
			Debug.LogWarning("purchaseSignatureVerifiedEvent. signedData: ");
		}
		#endregion
	}
}
