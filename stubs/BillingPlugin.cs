// Stands in for the Android billing plug-in: the Java classes
// com.daltarix.library.inapppurchase.NFInAppPurchaseManager (starts a charge in the store) and
// NFInAppPurchaseTransactionHolder (paid transactions not yet delivered), reached through
// AndroidJavaClass. The store's dialog is left unpaid: each charge is answered as cancelled,
// through the plug-in's UnitySendMessage callback on the next frame. Only PayLastRequest (a
// test's own call) completes a payment: the paid transaction is held until the game delivers it.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class BillingPlugin
{
	const string PACKAGE = "com.daltarix.library.inapppurchase.";
	const string RECEIVER = "InAppPurchaseManager";
	const string CALLBACK = "onFinishedAppStoreProcess";
	const int RESULT_USER_CANCELED = 1;

	// The store's signing key, made anew for each run.
	static readonly byte[] storeKey = RandomNumberGenerator.GetBytes(32);
	static readonly List<HeldTransaction> held = new List<HeldTransaction>();
	static int lastRequestId;
	static int lastStoreId;
	static string lastProductId;
	static int lastOrder;

#pragma warning disable CA2255 // registered as the assembly loads, as the plug-in is there when the app starts
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Register()
	{
		AndroidJavaRegistry.Register(PACKAGE + "NFInAppPurchaseManager", () => new PurchaseManager());
		AndroidJavaRegistry.Register(PACKAGE + "NFInAppPurchaseTransactionHolder", () => new TransactionHolder());
	}

	public class PurchaseManager
	{
		public static bool requestPurchasementToAppStore(int temporaryTransactionId, int storeId, string productId)
		{
			lastRequestId = temporaryTransactionId;
			lastStoreId = storeId;
			lastProductId = productId;
			string result = string.Join(",", RESULT_USER_CANCELED, "USER_CANCELED", temporaryTransactionId, productId, "", "", "");
			Action answer = null;
			answer = () =>
			{
				EngineHost.OnFrame -= answer;
				GameObject receiver = GameObject.Find(RECEIVER);
				if (receiver != null)
				{
					receiver.SendMessage(CALLBACK, result);
				}
			};
			EngineHost.OnFrame += answer;
			return true;
		}
	}

	public class TransactionHolder
	{
		public static HeldTransaction[] getTransactionList()
		{
			return held.ToArray();
		}

		public static void removeTransaction(int temporaryTransactionId)
		{
			held.RemoveAll(transaction => transaction.temporaryTransactionId == temporaryTransactionId);
		}
	}

	public class HeldTransaction
	{
		public int temporaryTransactionId;
		public int storeId;
		public string productId;
		public string transactionId;
		public string receipt;
		public string signature;

		public int getTemporaryTransactionId() { return temporaryTransactionId; }
		public int getAppStoreTypeId() { return storeId; }
		public string getProductId() { return productId; }
		public string getTransactionId() { return transactionId; }
		public string getReceiptData() { return receipt; }
		public string getSignature() { return signature; }
	}

	/// <summary>
	/// The player pays the last charge after all (a late, pending payment): the store issues its
	/// signed receipt and holds the transaction for the game to deliver.
	/// </summary>
	public static void PayLastRequest()
	{
		if (lastProductId == null)
		{
			throw new InvalidOperationException("No charge was requested.");
		}
		string transactionId = "GPA." + (++lastOrder);
		string receipt = Receipt(transactionId, lastRequestId, lastProductId);
		held.Add(new HeldTransaction
		{
			temporaryTransactionId = lastRequestId,
			storeId = lastStoreId,
			productId = lastProductId,
			transactionId = transactionId,
			receipt = receipt,
			signature = Sign(receipt),
		});
		lastProductId = null;
	}

	/// <summary>
	/// The receipt text the store issues for a payment.
	/// </summary>
	public static string Receipt(string transactionId, int temporaryTransactionId, string productId)
	{
		return string.Join("|", transactionId, temporaryTransactionId, productId);
	}

	/// <summary>
	/// The store's check of a receipt, as a game server asks it: signed by the store.
	/// </summary>
	public static bool VerifyReceipt(string receipt, string signature)
	{
		return receipt != null && signature == Sign(receipt);
	}

	static string Sign(string receipt)
	{
		return Convert.ToBase64String(HMACSHA256.HashData(storeKey, Encoding.UTF8.GetBytes(receipt)));
	}
}
