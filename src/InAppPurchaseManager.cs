/*
 * Runs one Android in-app purchase at a time as a chain of coroutines: PurchaseProduct starts
 * PurchaseProductProcess, which logs in or pushes user data and replays pending transactions, asks
 * the game server for a purchase id, launches the native store purchase, then sends the resulting
 * transaction to the server. The native side answers through onFinishedAppStoreProcess with a
 * comma-separated string, which fills currentTransaction and releases the StartCharge wait loop.
 * The steps share onCompletePurchase, currentPurchaseId and currentTransaction. Error shows a
 * popup, stops every coroutine on this component and reports false to the caller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Android InAppPurchase 관리자.
/// 
/// [Ref] http://developer.android.com/google/play/billing/api.html
/// </summary>
internal class InAppPurchaseManager : GenericSingleton<InAppPurchaseManager>
{
	/// <summary>
	/// Static and assigned in Awake, so server calls made before Awake find it null.
	/// </summary>
	private static DNPServerCommunicator gameServer = null;

	private static AppStoreType.Type appStoreType
	{
		get{ return AppStoreType.Type.GOOGLE_PLAY; }
	}
	
	/// <summary>
	/// Also serves as the busy flag: it is non-null while a purchase runs and is cleared on
	/// completion or in Error.
	/// </summary>
	System.Action<bool> onCompletePurchase;
	
	/// <summary>
	/// Nullable so the wait loop in RequestPurchaseId can poll for null until the server callback
	/// assigns an id.
	/// </summary>
	int? currentPurchaseId;
	InAppPurchaseTransactionHolder.Transaction currentTransaction;

	//=================================================================================================================
	//
	#region Initialize
	//=================================================================================================================

	void Awake()
	{
		gameServer = StartupUtil.GetGameServerCommunicator<DNPServerCommunicator>();
	}
	
	#endregion
	
	//=================================================================================================================
	//
	#region Purchase Processes
	//=================================================================================================================

	public void PurchaseProduct(string productId, System.Action<bool> onCompletePurchase)
	{
		// A request made while a purchase is running is dropped, and its callback is never
		// invoked.
		if (this.onCompletePurchase != null)
		{
			return;
		}
			
		StartCoroutine(PurchaseProductProcess(productId, onCompletePurchase));
	}
	
	IEnumerator PurchaseProductProcess(string productId, System.Action<bool> onCompletePurchase)
	{
		this.onCompletePurchase = onCompletePurchase;
		
		NotificationPopup.Instance.PopupWithNoButton("LOGIN");

        if (LateLoginProcess.NeedLogin())
        {
            yield return LoadUserDataProcess.StartProcess(gameServer, () => { }, ErrorWithReturn);
        }
        else
        {
            yield return StartCoroutine(PushUserDataToServer());
            // Pending transactions are sent before a new charge, each with its own progress popup
            // and completion notice.
            yield return StartCoroutine(CheckPendingPurchases(Error));
        }

        NotificationPopup.Instance.PopupWithNoButton("PURCHASE_IN_CHARGING");

		// The purchase id must exist first, because StartCharge passes currentPurchaseId.Value to
		// the native store and onFinishedAppStoreProcess compares the returned id against it.
		yield return StartCoroutine(RequestPurchaseId(productId));
        yield return StartCoroutine(StartCharge(productId));

        NotificationPopup.Instance.PopupWithNoButton("PURCHASE_IN_GIVE_ITEM");
		yield return StartCoroutine(SendTransaction(currentTransaction, Error));
		
		// This refers to the parameter, which shadows the field of the same name.
		if (onCompletePurchase != null)
		{
			onCompletePurchase(true);
		}
			
		this.onCompletePurchase = null;
	}
	
	IEnumerator PushUserDataToServer()
	{
		bool isSuccess = false;
		
		System.Action<string> pushFinished = (errorMessage) =>
		{
			isSuccess = string.IsNullOrEmpty(errorMessage);
			
			if (isSuccess == false)
			{
				Error("ERROR_SERVER_CONNECTION_ERROR");
			}
		};
		
		UserDataManager.Instance.PreparePurchase(pushFinished);
		
		// Only an empty error message ends this loop; on failure it is ended by Error, whose
		// StopAllCoroutines stops this coroutine.
		while (isSuccess == false)
		{
			yield return null;
		}
	}
	
	public IEnumerator CheckPendingPurchases(ErrorResponse onError)
	{
		ErrorResponse errorProcess = onError ?? Error;
		
		if (LateLoginProcess.NeedLogin())
		{
			errorProcess("ERROR_REQUIRE_LOGIN");
			yield break;
		}
		
		List<InAppPurchaseTransactionHolder.Transaction> transactions = InAppPurchaseTransactionHolder.GetTransactionList();

		if (transactions == null)
		{
			yield break;
		}

		int numTransactions = transactions.Count;

		if (numTransactions <= 0)
		{
			yield break;
		}

		for (int i = 0; i < numTransactions; i++)
		{
			NotificationPopup.Instance.PopupWithNoButton("PURCHASE_IN_PROCESS_PENDING");
			// Transactions are sent one after another; when onError does not stop coroutines, a
			// failed send yields a null response and the loop moves on to the next one.
			yield return StartCoroutine(SendTransaction(transactions[i], errorProcess));
		}
	}
	
	IEnumerator SendTransaction(InAppPurchaseTransactionHolder.Transaction transaction, ErrorResponse onError)
	{
		if (transaction == null)
		{
			onError("PURCHASE_ERROR_CHARGING");
			yield break;
		}
		
		CachedUserData response = null;
		bool sendFinished = false;
		
		ErrorResponseWithCode errorProcess = (errorMessage, code) =>
		{
			// Only an invalid receipt drops the transaction from the native holder; after other
			// errors it stays there and is retried by the next CheckPendingPurchases.
			if (errorMessage == "PURCHASE_ERROR_INVALID_RECEIPT")
			{
				InAppPurchaseTransactionHolder.RemoveTransaction(transaction.temporaryTransactionId);
			}
			
			string message = AttachErrorCodeToMessage(errorMessage, code);
			onError(message);
			sendFinished = true;
		};

		string userId = UserDataManager.Instance.GetUserId();

		gameServer.SendTransaction
		(
			userId,
			transaction,
			(updatedUserData) =>
			{
				sendFinished = true;
				response = updatedUserData;
			},
			errorProcess
		);
		
		while (sendFinished == false)
		{
			yield return null;
		}
		
		// A null response means errorProcess ran instead of the success callback.
		if (response == null)
		{
			yield break;
		}
		
		// Cached data is overwritten before the server is told of completion and before the local
		// copy is removed.
		UserDataManager.Instance.OverwriteCachedUserData(response);

		gameServer.NotifyTransactionComplete(userId, transaction);
		InAppPurchaseTransactionHolder.RemoveTransaction(transaction.temporaryTransactionId);
		
		// A reference comparison: GetTransactionList builds new objects, so only the transaction
		// from the current charge gives false.
		bool isPendingTransaction = transaction != currentTransaction;

		yield return StartCoroutine(NotifyTransaction(transaction.productId, isPendingTransaction));
	}

	static string AttachErrorCodeToMessage(string key, int code)
	{
		// For example, key PURCHASE_ERROR_CHARGING with code 500 gives the localized text followed
		// by " (500)".
		return Localization.Get(key) + " (" + code + ")";
	}

	static IEnumerator NotifyTransaction(string productId, bool isPending)
	{
		DataShopProduct product = CsvDataManager.CashShopProductList.Instance.GetProduct(productId);
		string itemType = product.productType.ToString();
		string itemName = Localization.Get(itemType);
		int amount = (int)product.productStock;
		string message = isPending ? "PURCHASE_COMPLETE_PENDING" : "PURCHASE_COMPLETE";
		bool popupOpened = true;
		
		NotificationPopup.Instance.SetCloseCallback
		(
			() =>
			{
				popupOpened = false;
			}
		);
		
		NotificationPopup.Instance.Popup(message, itemName, amount);

		// Waits until the close callback set above reports that the popup was closed.
		while (popupOpened)
		{
			yield return null;
		}
	}

	IEnumerator RequestPurchaseId(string productId)
	{
		currentPurchaseId = null;
        gameServer.RequestPurchaseId(UserDataManager.Instance.GetUserId(), productId, (purchaseId) => currentPurchaseId = purchaseId, Error);
		
		while (currentPurchaseId == null)
		{
			yield return null;
		}
	}

	IEnumerator StartCharge(string productId)
	{
        // 충전 직전에는 이전에 완료되었거나 실패한 트랜잭션의 값을 초기화해준다.
		currentTransaction = null;
		// The return value is ignored; the loop ends only when onFinishedAppStoreProcess sets
		// currentTransaction, whether from the native result or the exception path's made-up
		// result.
		RequestPurchasementToAppStore(currentPurchaseId.Value, productId);

		while (currentTransaction == null)
		{
			yield return null;
		}
	}

	private void onFinishedAppStoreProcess(string resultData)
	{
		// Fields are: 0 result code, 1 unused native message, 2 temporary id, 3 product id, 4
		// transaction id, 5 receipt, 6 signature. Fewer than seven fields throws. The exception
		// path's string "9999,,0,..." parses as result 9999 with temporary id 0.
		string[] buffer = resultData.Split(',');
		
		//the 1st value is result code, the 2nd is a message returned from native, which we don't use because we'll use server message.
		int result = ParseErrorFromNative(buffer[0]);
		
		var transaction = new InAppPurchaseTransactionHolder.Transaction();

		transaction.appStoreType			= appStoreType;
		transaction.temporaryTransactionId 	= int.Parse(buffer[2]);
		transaction.productId 				= buffer[3];
		transaction.transactionId 			= buffer[4];
		transaction.receiptData 			= buffer[5];
		transaction.signature 				= buffer[6];
		
		string errorMessage = null;
		
		//if native returned error
		if (result != 0)
		{
			// Any nonzero code counts, including -1 from an unparsable one.
			errorMessage = "An error returned from native.";
		}
		// if temp transaction id mismatched
		else if (transaction.temporaryTransactionId != currentPurchaseId.Value)
		{
			errorMessage = "TransactionId mismatched.";
		}
        // if there is no valid product id.
		else if (CsvDataManager.CashShopProductList.Instance.GetProduct(transaction.productId) is DataShopProduct == false)
		{
			errorMessage = "Tempered productionId.";
		}
		
		if (errorMessage != null)
		{
			OnChargingError(errorMessage, resultData);
		}
			
		// Assigned even after an error, although by then Error has already stopped the waiting
		// StartCharge.
		currentTransaction = transaction;
	}

	static int ParseErrorFromNative(string errorCode)
	{
		int parsed;
		
		if (int.TryParse(errorCode, out parsed) == false)
		{
			return -1;
		}
		
		return parsed;
	}

	void OnChargingError(string errorLog, string resultData)
	{
		string userId = UserDataManager.Instance.GetUserId();
        // Sends the raw native string with the purchase id so the server gets the full failed
        // result.
        gameServer.SendChargingError(userId, currentPurchaseId.Value, errorLog, resultData);
		Error("PURCHASE_ERROR_CHARGING");
	}

	void Error(string errorMessageKey)
	{
		NotificationPopup.Instance.Popup(errorMessageKey);

		// Stops every coroutine started on this component, including the purchase chain and its
		// wait loops, which never resume.
		StopAllCoroutines();
		
		if (onCompletePurchase != null)
		{
			onCompletePurchase(false);
		}
			
		onCompletePurchase = null;
	}

	/// <summary>
	/// Adapts Error to the bool-returning callback that LoadUserDataProcess expects.
	/// </summary>
	bool ErrorWithReturn(string errorMessageKey)
	{
		Error(errorMessageKey);
		return false;
	}
	#endregion

	//=================================================================================================================
	//
	#region Native Launchers
	//=================================================================================================================

	/// <summary>
	/// 인앱결제 요청 시작 API.
	/// </summary>
	/// <returns><c>true</c>, if purchasement to app store was requested, <c>false</c> otherwise.</returns>
	/// <param name="productId">DataProduct에 명시된 상품코드.</param>
	public static bool RequestPurchasementToAppStore(int temporaryTransactionId, string productId)
	{
		try
		{
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.daltarix.library.inapppurchase.NFInAppPurchaseManager");
			int googlePlayId = 2;
			return pluginClass.CallStatic<bool>("requestPurchasementToAppStore", temporaryTransactionId, googlePlayId, productId);
	    }
		catch (AndroidJavaException exeption)
		{
			// Builds a failure result in the native string format so that
			// onFinishedAppStoreProcess, called through LazyInvokeCallback, runs the usual error
			// path and the charge flow ends instead of waiting.
			string dummyResult = "9999,,0,AndroidJavaException.RequestPurchasementToAppstore,AndroidJavaException.RequestPurchasementToAppstore,AndroidJavaException.RequestPurchasementToAppstore," + exeption.ToString(); 
			GenericSingleton<LazyInvokeCallback>.Instance.Call(() => InAppPurchaseManager.Instance.onFinishedAppStoreProcess(dummyResult));
		}
		
		return false;
	}
	#endregion
}
