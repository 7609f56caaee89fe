/// <summary>
/// サーバーから取得するハイスコア
/// </summary>
public class HighScore : JsonObjectWrapper {
	private const string USED_CHARACTER_ID = "usedCharacterId";
	private const string SCORE = "score";
	private const string MAX_COMBO = "maxCombo";
	private const string ACHIEVED_TIME = "achievedTime";

	public HighScore() {
	}

	public HighScore(JsonEncryptor datas) : base(datas) {
	}

	public HighScore(HighScore source) : base(source) {
	}

	public int characterId {
		get {
			// Falls back to the default character when no id is stored.
			return datas.Get(USED_CHARACTER_ID, CsvDataManager.Character.DEFAULT_CHARACTER_ID);
		}
		set {
			datas.Set(USED_CHARACTER_ID, value);
		}
	}

	/// <summary>
	/// ハイスコア
	/// </summary>
	public uint score {
		get {
			// The 0u literal makes the default, and so the result, a uint.
			return datas.Get(SCORE, 0u);
		}
		set {
			datas.Set(SCORE, value);
		}
	}

	/// <summary>
	/// 最大コンボ
	/// </summary>
	public int maxCombo {
		get {
			return datas.Get(MAX_COMBO, 0);
		}
		set {
			datas.Set(MAX_COMBO, value);
		}
	}
	/// <summary>
	/// ハイスコアを更新した時間(時間的に非負)
	/// 0.1未満で端数切捨て
	/// </summary>
	public double achievedTime {
		get {
			return datas.Get(ACHIEVED_TIME, 0L);
		}
		set {
			// Fractions are dropped on write, e.g. 99.7 becomes 99; the getter widens the stored
			// long back to double and reads 0 when unset.
			datas.Set(ACHIEVED_TIME, (long)value);
		}
	}
}
