/*
 * Keeps a per-day view counter in an encrypted JSON object and zeroes it whenever the server's
 * date moves past the stored date. Both public methods call ValidateDate first, so a stale count
 * is reset before it is read or incremented.
 */
using System;

public class DailyLobbyAdvertiseView : JsonObjectWrapper {
	private const string YEAR = "dateYear";
	private const string MONTH = "dateMonth";
	private const string DAY = "dateDay";
	private const string COUNT = "viewCount";

	public DailyLobbyAdvertiseView(JsonEncryptor data) : base(data) {
	}

	private DateTime currentDate {
		get {
			int year = datas.Get(YEAR, 1970);
			int month = datas.Get(MONTH, 1);
			int day = datas.Get(DAY, 1);
			// With no stored date this yields 1970-01-01, so a first check against a later server
			// date resets the count.
			return new DateTime(year, month, day);
		}
		set {
			datas.Set(YEAR, value.Year);
			datas.Set(MONTH, value.Month);
			datas.Set(DAY, value.Day);
		}
	}

	private int count {
		get {
			return datas.Get(COUNT, 0);
		}
		set {
			datas.Set(COUNT, value);
		}
	}

	public int GetViewCount() {
		ValidateDate();
		return count;
	}

	public int IncreaseViewCount() {
		ValidateDate();
		return ++count;
	}

	private bool ValidateDate() {
		double currentServerTime =
			SingletonWithoutMono<UserDataManager>.Instance.GetCurrentServerTime();
		DateTime today = Converter.ConvertDoubleToDateTime(currentServerTime);
		// Only the date part of server time is compared; a stored date equal to or later than
		// today keeps the count.
		if (today.Date <= currentDate) {
			return true;
		}
		Reset(today);
		return false;
	}

	private void Reset(DateTime today) {
		currentDate = today;
		count = 0;
	}
}
