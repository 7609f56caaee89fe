// Stands in for the game server (DNPServerCommunicator, the client of the maker's server): an
// in-process server that keeps its users' records in memory and answers through the callbacks.
// It keeps the counts it owns (attendance, honeys, ducks), checks purchases against the billing
// stand-in's receipts and gives what was paid for.
using System;
using System.Collections.Generic;

public class DNPServerCommunicator
{
	public const string HONEY = "honey";
	public const string DUCK = "duck";

	// How far a collected time may lie outside its collection, for clocks a little apart.
	const double CLOCK_TOLERANCE = 60;
	const double ONE_DAY = 24 * 60 * 60;
	// Share of the scored players in the gold, silver and bronze leagues and above.
	static readonly double[] LEAGUE_SHARE = { 0.1, 0.3, 0.6 };

	readonly Dictionary<string, string> records = new Dictionary<string, string>();
	readonly Dictionary<string, KeyValuePair<string, string>> profiles = new Dictionary<string, KeyValuePair<string, string>>();
	readonly HashSet<string> linkedFacebookIds = new HashSet<string>();
	readonly Dictionary<string, double> collectStarts = new Dictionary<string, double>();
	readonly Dictionary<int, KeyValuePair<string, string>> purchases = new Dictionary<int, KeyValuePair<string, string>>();
	readonly HashSet<string> grantedTransactions = new HashSet<string>();
	int lastPurchaseId;

	/// <summary>
	/// Charging errors the clients reported: user, purchase id, error, native result.
	/// </summary>
	public readonly List<string> chargingErrors = new List<string>();

	/// <summary>
	/// How far the server's clock is ahead of this machine's, in seconds.
	/// </summary>
	public double clockOffset;

	public double GetTime()
	{
		return Converter.ConvertDateTimeToDouble(DateTime.UtcNow) + clockOffset;
	}

	static CachedUserData Read(string json)
	{
		if (!(MiniJSON.Json.Deserialize(json) is Dictionary<string, object>))
		{
			return null;
		}
		return CachedUserData.FromJson(json);
	}

	/// <summary>
	/// Takes the client's data but keeps the counts the server owns.
	/// </summary>
	CachedUserData Merge(string userId, CachedUserData sent)
	{
		string json;
		if (records.TryGetValue(userId, out json))
		{
			CachedUserData stored = Read(json);
			sent.attendanceCount = stored.attendanceCount;
			sent.attendanceDay = stored.attendanceDay;
			sent.eventItemCounter.honeys = stored.eventItemCounter.honeys;
			sent.eventItemCounter.ducks = stored.eventItemCounter.ducks;
		}
		records[userId] = sent.ToJson();
		return sent;
	}

	/// <summary>
	/// An unknown (or empty) user id gets a new user made from the sent data. The first login of a
	/// day counts one more day of attendance, from 1 again after a full week.
	/// </summary>
	public void Login(string userId, string userDataJson, Action<string, CachedUserData, double> onSuccess, ErrorResponse onError)
	{
		CachedUserData sent = Read(userDataJson);
		if (sent == null)
		{
			onError("ERROR_SERVER_CONNECTION_ERROR");
			return;
		}
		if (string.IsNullOrEmpty(userId) || !records.ContainsKey(userId))
		{
			userId = Guid.NewGuid().ToString("N");
		}
		CachedUserData data = Merge(userId, sent);

		long today = (long)(GetTime() / ONE_DAY);
		if (data.attendanceDay < today)
		{
			data.attendanceCount = data.attendanceCount % UserDataManager.ONE_WEEK + 1;
			data.attendanceDay = today;
			records[userId] = data.ToJson();
		}
		onSuccess(userId, data, GetTime());
	}

	/// <summary>
	/// Stores the user's data; onFinished (may be null) gets null or the error key.
	/// </summary>
	public void SaveUserData(string userId, string userDataJson, Action<string> onFinished)
	{
		string error = null;
		CachedUserData sent = Read(userDataJson);
		if (!records.ContainsKey(userId))
		{
			error = "ERROR_REQUIRE_LOGIN";
		}
		else if (sent == null)
		{
			error = "ERROR_SERVER_CONNECTION_ERROR";
		}
		else
		{
			Merge(userId, sent);
		}
		if (onFinished != null)
		{
			onFinished(error);
		}
	}

	/// <summary>
	/// Opens a collection of the kind. A duck is drawn only for a user who has none yet.
	/// </summary>
	public void StartCollect(string userId, string kind, Action<bool> onResponse)
	{
		string json;
		if (!records.TryGetValue(userId, out json) || (kind == DUCK && Read(json).eventItemCounter.ducks > 0))
		{
			onResponse(false);
			return;
		}
		collectStarts[userId + kind] = GetTime();
		onResponse(true);
	}

	/// <summary>
	/// Counts the collected times that lie within the user's last collection of the kind (one at
	/// most for a duck), a leftover of an earlier one too, and answers the user's new total, or -1
	/// when none was started.
	/// </summary>
	public void FinishCollect(string userId, string kind, List<object> times, Action<int> onFinished)
	{
		double start;
		if (!collectStarts.TryGetValue(userId + kind, out start) || !records.ContainsKey(userId))
		{
			onFinished(-1);
			return;
		}

		double now = GetTime();
		int collected = 0;
		foreach (object time in times)
		{
			long value;
			if (long.TryParse(time as string, out value) && value >= start - CLOCK_TOLERANCE && value <= now + CLOCK_TOLERANCE)
			{
				++collected;
			}
		}

		CachedUserData data = Read(records[userId]);
		EventItemCounter counter = data.eventItemCounter;
		int total;
		if (kind == DUCK)
		{
			total = counter.ducks = counter.ducks + Math.Min(collected, 1);
		}
		else
		{
			total = counter.honeys = counter.honeys + collected;
		}
		records[userId] = data.ToJson();
		onFinished(total);
	}

	/// <summary>
	/// Links the user to a Facebook account (null: none); answers whether that account is linked
	/// for the first time.
	/// </summary>
	public void UpdateProfile(string userId, string facebookId, string nickname, Action<bool> onFinished)
	{
		if (!records.ContainsKey(userId))
		{
			onFinished(false);
			return;
		}
		if (facebookId == null)
		{
			profiles.Remove(userId);
			onFinished(false);
			return;
		}
		profiles[userId] = new KeyValuePair<string, string>(facebookId, nickname);
		onFinished(linkedFacebookIds.Add(facebookId));
	}

	/// <summary>
	/// The high scores of the users linked to the given Facebook ids (as DataRankingFriend data),
	/// and the league borders (gold, silver, bronze) over every scored user; 0 while none scored.
	/// </summary>
	public void LoadRanking(List<string> facebookIds, Action<List<Dictionary<string, object>>, uint[]> onFinished)
	{
		var entries = new List<Dictionary<string, object>>();
		var scores = new List<uint>();
		foreach (KeyValuePair<string, string> record in records)
		{
			HighScore best = Read(record.Value).highScore;
			if (best.score > 0)
			{
				scores.Add(best.score);
			}

			KeyValuePair<string, string> profile;
			if (profiles.TryGetValue(record.Key, out profile) && facebookIds.Contains(profile.Key))
			{
				entries.Add(new DataRankingFriend(profile.Key, profile.Value, string.Empty, false,
					best.characterId, best.score, best.maxCombo, best.achievedTime).data);
			}
		}

		scores.Sort((a, b) => b.CompareTo(a));
		uint[] borders = new uint[LEAGUE_SHARE.Length];
		for (int i = 0; i < borders.Length && scores.Count > 0; i++)
		{
			int rank = (int)Math.Ceiling(scores.Count * LEAGUE_SHARE[i]) - 1;
			borders[i] = scores[Math.Max(rank, 0)];
		}
		onFinished(entries, borders);
	}

	/// <summary>
	/// Issues the purchase id the billing plug-in charges under.
	/// </summary>
	public void RequestPurchaseId(string userId, string productId, Action<int> onSuccess, ErrorResponse onError)
	{
		if (!records.ContainsKey(userId))
		{
			onError("ERROR_REQUIRE_LOGIN");
			return;
		}
		if (CsvDataManager.CashShopProductList.Instance.GetProduct(productId) == null)
		{
			onError("PURCHASE_ERROR_INVALID_PRODUCT");
			return;
		}
		++lastPurchaseId;
		purchases[lastPurchaseId] = new KeyValuePair<string, string>(userId, productId);
		onSuccess(lastPurchaseId);
	}

	/// <summary>
	/// Gives the product of a paid transaction once: its purchase id must be this user's for this
	/// product, and its receipt one the store issued for it. Answers the user's data.
	/// </summary>
	public void SendTransaction(string userId, InAppPurchaseTransactionHolder.Transaction transaction, Action<CachedUserData> onSuccess, ErrorResponseWithCode onError)
	{
		KeyValuePair<string, string> purchase;
		if (!records.ContainsKey(userId))
		{
			onError("ERROR_REQUIRE_LOGIN", 401);
			return;
		}
		if (!purchases.TryGetValue(transaction.temporaryTransactionId, out purchase)
			|| purchase.Key != userId || purchase.Value != transaction.productId
			|| transaction.receiptData != BillingPlugin.Receipt(transaction.transactionId, transaction.temporaryTransactionId, transaction.productId)
			|| !BillingPlugin.VerifyReceipt(transaction.receiptData, transaction.signature))
		{
			onError("PURCHASE_ERROR_INVALID_RECEIPT", 402);
			return;
		}

		CachedUserData data = Read(records[userId]);
		if (grantedTransactions.Add(transaction.transactionId))
		{
			DataShopProduct product = CsvDataManager.CashShopProductList.Instance.GetProduct(transaction.productId);
			switch (product.productType)
			{
			case PRICE_TYPE.FREE_COIN:
			case PRICE_TYPE.PAID_COIN:
				data.GiveItem(new FreeCoins(product.productStock));
				break;
			case PRICE_TYPE.CHARACTER_COUPON:
				data.GiveItem(new CharacterCoupon(CharacterCoupon.COUPON_TARGET_FOR_ANY_CHARACTER, product.productStock));
				break;
			}
			records[userId] = data.ToJson();
		}
		onSuccess(data);
	}

	/// <summary>
	/// The client has the product: the purchase id is spent.
	/// </summary>
	public void NotifyTransactionComplete(string userId, InAppPurchaseTransactionHolder.Transaction transaction)
	{
		KeyValuePair<string, string> purchase;
		if (purchases.TryGetValue(transaction.temporaryTransactionId, out purchase) && purchase.Key == userId)
		{
			purchases.Remove(transaction.temporaryTransactionId);
		}
	}

	/// <summary>
	/// Logs a failed charge; the purchase id stays open, as the store may still complete it.
	/// </summary>
	public void SendChargingError(string userId, int purchaseId, string errorLog, string resultData)
	{
		chargingErrors.Add(string.Join(",", userId, purchaseId, errorLog, resultData));
	}
}
