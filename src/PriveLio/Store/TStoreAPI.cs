/*
 * Implements a billing method on top of a native billing plugin and turns its string events into
 * boolean callbacks. Initialize adds a TstoreBillingManager component, subscribes the handlers,
 * configures the plugin and reports success at once. Purchase and RestoreAllTransactions store
 * their callback and product id in fields and then start a plugin request; the handlers read those
 * fields when the events arrive. Each call overwrites the fields, so only one purchase and one
 * restore can be outstanding at a time. Dispose unsubscribes the handlers and destroys the manager
 * component.
 */
using UnityEngine;
using System;

namespace PriveLio.Store
{
	public class TStoreAPI : IBillingMethod, IDisposable
	{
		/// <summary>
		/// Codes count up from 1999 in declaration order, so adding or reordering members shifts
		/// every later value that onErrorEvent compares against.
		/// </summary>
		private enum ErrorID {
			hnd_err_init = 1999,
			hnd_err_auth ,
			hnd_err_iteminfo ,
			hnd_err_itemquery ,
			hnd_err_itempurchase ,
			hnd_err_wholequery ,
			hnd_err_data ,
			hnd_err_usequery ,
			hnd_err_itemauth ,	/* 2007 */
			hnd_err_normaltimeout ,
			hnd_err_paymenttimeout ,
			hnd_err_servertimeout,
			hnd_err_membership,
			hnd_err_purchasedissmiss, /* 2012 */
			hnd_err_lgu_smsauth_umber_req , /* 2013 */
			hnd_err_lgu_smsauth_req , /* 2014 */
			hnd_err_imei_auth , /* 2015 */
			hnd_err_imei_auth_req , /* 2016 */
			hnd_err_commoninforeq, /* 2017 */
			hnd_err_ocbcardupdate, /* 2018 */
			hnd_err_ocbpointinfo , /* 2019 */
			hnd_err_culturelandcashinfo, /* 2020 */
			hnd_err_dotorismsauthnumber, /* 2021 */
			hnd_err_dotorismsauth, /* 2022 */
			hnd_err_discount_req, /* 2023 */
			hnd_err_sellerinfo_query_req, /* 2024 */
		}

		Action<bool> _initializeCallback;
		Action<bool> _restoreTransactionCallback;
		Action<bool> _purchaseCallback;
		/// <summary>
		/// Set by Purchase and reused by the auth and error handlers to open the purchase dialog
		/// for the same product.
		/// </summary>
		string _productId;

		public void Initialize (Action<bool> callback)
		{
			_initializeCallback = callback;

			Activator.Holder.AddComponent("TstoreBillingManager");

			TstoreBillingManager.onJuminNumberDlgCancelEvent += onJuminNumberDlgCancelEvent;
			TstoreBillingManager.onItemPurchaseCompleteEvent += onItemPurchaseCompleteEvent;
			TstoreBillingManager.onDlgPurchaseCancelEvent += onDlgPurchaseCancelEvent;
			TstoreBillingManager.onDlgErrorEvent += onDlgErrorEvent;
			TstoreBillingManager.onErrorEvent += onErrorEvent;
			TstoreBillingManager.onWholeQueryEvent += onWholeQueryEvent;
			TstoreBillingManager.onItemUseQueryEvent += onItemUseQueryEvent;
			TstoreBillingManager.onItemAuthInfoEvent += onItemAuthInfoEvent;
			TstoreBillingManager.onPurchaseDismissEvent += onPurchaseDismissEvent;


			// init tstore
			TstoreBilling.init();

			// set tstore iap
			string AES256key = string.Empty;  // AES-256 키
			string AES256IV = string.Empty;  // AES-256 IV
			int     iTstoreUIMethod = 0; // UI 프레임 연동방법. 0: UI Image 지정방식, 1: UI 폼 연동방식
			string strTStoreApplicationID = Platform.Info.TstoreApplicationID;
			TstoreBilling.InitIAP(strTStoreApplicationID, AES256key, AES256IV, iTstoreUIMethod);

			// Success is reported right after InitIAP returns, without waiting for any plugin
			// event.
			Platform.SafeCallback(_initializeCallback, true);
		}

		public void Dispose ()
		{
			TstoreBillingManager.onItemPurchaseCompleteEvent -= onItemPurchaseCompleteEvent;
			TstoreBillingManager.onWholeQueryEvent -= onWholeQueryEvent;
			TstoreBillingManager.onItemUseQueryEvent -= onItemUseQueryEvent;
			TstoreBillingManager.onItemAuthInfoEvent -= onItemAuthInfoEvent;

			TstoreBillingManager.onDlgErrorEvent -= onDlgErrorEvent;
			TstoreBillingManager.onDlgPurchaseCancelEvent -= onDlgPurchaseCancelEvent;
			TstoreBillingManager.onErrorEvent -= onErrorEvent;
			TstoreBillingManager.onPurchaseDismissEvent -= onPurchaseDismissEvent;

			UnityEngine.Object.Destroy(Activator.Holder.GetComponent<TstoreBillingManager>());
		}

		public void Purchase (string productIdentifier, bool consumable, Action<bool> callback)
		{
			_purchaseCallback = callback;
			_productId = productIdentifier;

			// call TstoreIAP :: <JNI :: com.skplanet.tstore.iap Interface>
			// 1. item.buy
			if (consumable) {
				// Consumables go straight to the purchase dialog; its result arrives in the
				// complete, cancel or dialog-error handler.
				TstoreBilling.popPurchaseDlg(productIdentifier);
				
			}
			// 2. item.auth
			else {
				// Non-consumables are first checked for ownership, and the answer arrives in
				// onItemAuthInfoEvent.
				TstoreBilling.sendItemAuth(productIdentifier);
			}
		}

		public void RestoreAllTransactions (Action<bool> callback)
		{
			_restoreTransactionCallback = callback;

			// call TstoreIAP	:: <JNI :: com.skplanet.tstore.iap Interface>
			// 1. item.whole.auth
			TstoreBilling.sendItemWholeAuth();
		}

		void onItemPurchaseCompleteEvent(string message) {
			UnityEngine.Debug.Log("TstoreBillingManager onItemPurchaseCompleteEvent");
			
			Platform.SafeCallback(_purchaseCallback, true);
		}

		void onDlgPurchaseCancelEvent( string message ) {
			UnityEngine.Debug.Log("TstoreBillingManager onDlgPurchaseCancel");
			Platform.SafeCallback(_purchaseCallback, false);
		}

		void onJuminNumberDlgCancelEvent( string message ) {
			UnityEngine.Debug.Log("TstoreBillingManager onJuminNumberDlgCancel");
			Platform.SafeCallback(_purchaseCallback, false);
		}

		// item.auth.info
		void onItemAuthInfoEvent( string message)		// <onItemAuthInfo Message Format> <result>
		{
			UnityEngine.Debug.Log("TstoreBillingManager onItemAuthInfo : "+message);
			// "true" means the item is already owned, which counts as a successful purchase; any
			// other message opens the purchase dialog.
			if (message == "true") {
				Platform.SafeCallback(_purchaseCallback, true);
			} else {
				TstoreBilling.popPurchaseDlg(_productId);
			}
		}

		// item.use.query
		void onItemUseQueryEvent( string message)	// <onItemUseQueryEvent Message Format> <result Message Format>
		{
			UnityEngine.Debug.Log("TstoreBillingManager onItemUseQuery");
		}
			
		void onDlgErrorEvent( string message)
		{
			UnityEngine.Debug.Log("TstoreBillingManager onDlgError");
			Platform.SafeCallback(_purchaseCallback, false);
		}
		
		void onErrorEvent( string message)
		{
			UnityEngine.Debug.Log("TstoreBillingManager onError : "+message);

			// Expects "code:sub". For example, "2007:4" is hnd_err_itemauth with sub 4, which
			// reopens the purchase dialog. Any other code is only logged, and the purchase
			// callback is not called.
			string[] splitted = message.Split (':');
			if (splitted.Length != 2) {
				Debug.LogError ("TStoreAPI.onErrorEvent got malformed message : " + message);
				return;
			}

			int e = int.Parse(splitted[0]);
			int sub = int.Parse(splitted[1]);

			switch ((ErrorID)e) {
			case ErrorID.hnd_err_itemauth:
				if (sub == 4) TstoreBilling.popPurchaseDlg(_productId);	// user don't own the item. try purchase
				break;
			default:
				break;
			}
		}
		

		// @ item.whole.auth :: MESSAGE FORMAT => id:date \n id:date \n id:date \n id:date ....
		void onWholeQueryEvent( string message)
		{
			UnityEngine.Debug.Log("TstoreBillingManager onWholeQuery : "+message);

			var list = new System.Collections.Generic.List<string> ();
			// Each line is "id:date" and only the id is kept, so "a:x\nb:y" gives ["a", "b"]. A
			// line without a colon is kept whole.
			foreach (string raw in message.Split('\n')) {
				string[] spl = raw.Split(':');
				list.Add(spl[0]);
			}
			UncleBill.UpdateInventory (list.ToArray());
			// The restore callback receives false after the inventory update.
			Platform.SafeCallback(_restoreTransactionCallback, false);
		}

		void onPurchaseDismissEvent( string message )
		{
			// 구매완료창 닫기 버튼이 눌렸을 때
			UnityEngine.Debug.Log("TstoreBillingManager onPurchaseDismiss");
		}
	}
}
