using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 구매내역에서 가지고 있는 트랜잭션 리스트.
/// </summary>
public class InAppPurchaseTransactionHolder
{
	public class Transaction
	{
		/// <summary>
		/// Android에서는 Android Application으로부터 받는 reqeust id,
		/// iOS에서는 Unity Application으로부터 받는 request id.
		/// </summary>
		public int 				temporaryTransactionId;
		
		public AppStoreType.Type 	appStoreType;
		/// <summary>
		/// DataProduct에 명시되는 상품 아이디.
		/// </summary>
		public string 			productId;
		/// <summary>
		/// 인앱결제 Transaction Id. 영수증 정보에 명시되어있다.
		/// </summary>
		public string			transactionId;
		/// <summary>
		/// 영수증 정보
		/// </summary>
		public string 			receiptData;
		/// <summary>
		/// 영수증 코드
		/// </summary>
		public string 			signature;
	}

	/// <summary>
	/// 로컬에 홀드된 트랜잭션목록 조회.
	/// </summary>
	public static void ShowAllTransaction()
	{
		List<Transaction> transactionList = GetTransactionList();
	
		for (int i = 0; i < transactionList.Count; i++)
		{

		}
	}

	/// <summary>
	/// 트랜잭션 리스트에서 항목을 삭제한다.
	/// </summary>
	/// <param name="temporaryTransactionId">TemporaryTransactionId.</param>
	public static void RemoveTransaction(int temporaryTransactionId)
	{
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseTransactionHolder");
		pluginClass.CallStatic("removeTransaction", temporaryTransactionId);
	}

	/// <summary>
	/// 트랜잭션 리스트를 비운다.
	/// </summary>
	public static void ClearTransactionList()
	{
		List<Transaction> transactionList = GetTransactionList();

		// Each removal calls into Java separately, once per held transaction.
		for (int i = 0; i < transactionList.Count; i++)
		{
			RemoveTransaction(transactionList[i].temporaryTransactionId);
		}
	}

	/// <summary>
	/// 현재 리스트에 홀드된 트랜잭션 목록 조회.
	/// </summary>
	public static List<Transaction> GetTransactionList()
	{
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseTransactionHolder");
		AndroidJavaObject[] transactions = pluginClass.CallStatic<AndroidJavaObject[]>("getTransactionList");
		List<Transaction> transactionList = new List<Transaction>();
		
		for (int i = 0; i < transactions.Length; i++)
		{
			Transaction transaction = new Transaction();
			// Each Java object is copied field by field; the enum is cast from the int the plugin
			// returns.
			transaction.temporaryTransactionId  = transactions[i].Call<int>("getTemporaryTransactionId");
			transaction.appStoreType  = (AppStoreType.Type)transactions[i].Call<int>("getAppStoreTypeId");
			transaction.productId  = transactions[i].Call<string>("getProductId");
			transaction.transactionId  = transactions[i].Call<string>("getTransactionId");
			transaction.receiptData  = transactions[i].Call<string>("getReceiptData");
			transaction.signature  = transactions[i].Call<string>("getSignature");
			transactionList.Add(transaction);
		}
		
		return transactionList;
	}
}
