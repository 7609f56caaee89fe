/// <summary>
/// ゲーム中に取ったイベントアイテムを数える
/// </summary>
public class EventItemCounter : JsonObjectWrapper {
	/// <summary>
	/// Keys into the encrypted JSON object; each count reads as 0 when absent.
	/// </summary>
	private const string HONEYS = "honeys";
	private const string DUCKS = "ducks";

	public EventItemCounter(JsonEncryptor data) : base(data) {
	}
	/// <summary>
	/// 取ったハチミツ
	/// </summary>
	public int honeys {
		get {
			return datas.Get(HONEYS, 0);
		}
		set {
			// Each set overwrites the stored count as given, with no clamping of negative values.
			datas.Set(HONEYS, value);
		}
	}

	/// <summary>
	/// 取ったアヒル
	/// </summary>
	public int ducks {
		get {
			return datas.Get(DUCKS, 0);
		}
		set {
			datas.Set(DUCKS, value);
		}
	}
}
