// Stand-in for the T store billing plug-in (TstoreBilling, TstoreBillingManager): answers unpaid on a later frame through the manager's events (purchase dialog cancelled, item not owned, a restore finds nothing).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class TstoreBilling
{
	public static void init() => Console.WriteLine("TstoreBilling.init()");

	public static void InitIAP(string appId, string aes256Key, string aes256IV, int uiMethod) =>
		Console.WriteLine($"TstoreBilling.InitIAP({appId})");

	public static void popPurchaseDlg(string productId)
	{
		Console.WriteLine($"TstoreBilling.popPurchaseDlg({productId})");
		TstoreBillingManager.Later(0, productId);
	}

	public static void sendItemAuth(string productId)
	{
		Console.WriteLine($"TstoreBilling.sendItemAuth({productId})");
		TstoreBillingManager.Later(1, "false");
	}

	public static void sendItemWholeAuth()
	{
		Console.WriteLine("TstoreBilling.sendItemWholeAuth()");
		TstoreBillingManager.Later(2, "");
	}
}

#pragma warning disable CS0067 // events a paid answer would raise
public class TstoreBillingManager : MonoBehaviour
{
	public static event Action<string> onItemPurchaseCompleteEvent;
	public static event Action<string> onDlgPurchaseCancelEvent;
	public static event Action<string> onJuminNumberDlgCancelEvent;
	public static event Action<string> onDlgErrorEvent;
	public static event Action<string> onErrorEvent;
	public static event Action<string> onWholeQueryEvent;
	public static event Action<string> onItemUseQueryEvent;
	public static event Action<string> onItemAuthInfoEvent;
	public static event Action<string> onPurchaseDismissEvent;

	static readonly Queue<Action> pending = new Queue<Action>();

	internal static void Later(int what, string message) => pending.Enqueue(() =>
	{
		if (what == 0) onDlgPurchaseCancelEvent?.Invoke(message);
		else if (what == 1) onItemAuthInfoEvent?.Invoke(message);
		else onWholeQueryEvent?.Invoke(message);
	});

	void Update()
	{
		for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
	}
}
