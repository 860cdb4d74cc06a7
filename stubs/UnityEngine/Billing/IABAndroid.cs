// Stand-in for prime31's Google Play billing plug-in (IABAndroid, IABAndroidManager): answers unpaid on a later frame through the manager's events (billing supported, every purchase cancelled, a restore restores nothing).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class IABAndroid
{
	public static void init(string publicKey)
	{
		Console.WriteLine("IABAndroid.init()");
		IABAndroidManager.Later(0, null);
	}

	public static void purchaseProduct(string productId)
	{
		Console.WriteLine($"IABAndroid.purchaseProduct({productId})");
		IABAndroidManager.Later(1, productId);
	}

	public static void restoreTransactions()
	{
		Console.WriteLine("IABAndroid.restoreTransactions()");
		IABAndroidManager.Later(2, null);
	}

	/// <summary>
	/// Only prints here, where prime31's plug-in stops its billing service; answers already queued
	/// by Later still reach their events on the manager's next Update.
	/// </summary>
	public static void stopBillingService() => Console.WriteLine("IABAndroid.stopBillingService()");
}

#pragma warning disable CS0067 // events a paid answer would raise
public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<string, string> purchaseRefundedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;

	static readonly Queue<Action> pending = new Queue<Action>();

	internal static void Later(int what, string productId) => pending.Enqueue(() =>
	{
		if (what == 0) billingSupportedEvent?.Invoke(true);
		else if (what == 1) purchaseCancelledEvent?.Invoke(productId, "");
		else transactionsRestoredEvent?.Invoke();
	});

	void Update()
	{
		for (int n = pending.Count; n > 0; n--) pending.Dequeue()();
	}
}
