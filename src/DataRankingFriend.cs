/*
 * Holds a ranked friend's entry: character, score, combo and time are kept as strings in the
 * shared dictionary and parsed on read. League placement compares a score with per-league borders,
 * taken from LocalLeaderboardCache when non-zero and otherwise from the constants table, and the
 * computed league is cached in the dictionary on first read.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DataRankingFriend : DataFriend {
	private const string USED_CHARACTER_ID = "usedCharacter";
	private const string SCORE = "score";
	private const string MAX_COMBO = "maxCombo";
	private const string ACHIEVED_TIME = "achievedTime";
	private const string LEAGUE = "league";

	public DataRankingFriend(Dictionary<string, object> data) : base(data) {
	}

	public DataRankingFriend(
		string userId,
		string nickname,
		string profileImageUrl,
		bool hasMessageBlocked,
		int usedCharacterId,
		uint score,
		int maxCombo,
		double achievedTime) : base(userId, nickname, profileImageUrl, hasMessageBlocked) {
		this.currentCharacterTypeId = usedCharacterId;
		this.score = score;
		this.maxCombo = maxCombo;
		this.achievedTime = achievedTime;
	}

	public int currentCharacterTypeId {
		get {
			return Int32.Parse(data[USED_CHARACTER_ID] as string);
		}
		private set {
			data[USED_CHARACTER_ID] = value.ToString();
		}
	}

	/// <summary>
	/// ハイスコア
	/// </summary>
	public uint score {
		get {
			uint score;
			// A null or non-numeric value gives 0 instead of throwing; a missing key still throws
			// from the indexer.
			if (UInt32.TryParse(data[SCORE] as string, out score)) {
				return score;
			}
			return 0;
		}
		private set {
			data[SCORE] = value.ToString();
		}
	}

	/// <summary>
	/// 最大コンボ
	/// </summary>
	public int maxCombo {
		get {
			return Int32.Parse(data[MAX_COMBO] as string);
		}
		private set {
			data[MAX_COMBO] = value.ToString();
		}
	}

	/// <summary>
	/// ハイスコアを更新した時間(時間的に非負)
	/// 0.1未満で端数切捨て
	/// </summary>
	public double achievedTime {
		get {
			return Int64.Parse(data[ACHIEVED_TIME] as string);
		}
		private set {
			// The cast truncates toward zero, e.g. 1234.9 is stored as "1234", so the getter
			// returns a whole number.
			data[ACHIEVED_TIME] = ((long)value).ToString();
		}
	}

	public enum LEAGUE_TYPE {
		GOLD,
		SILVER,
		BRONZE,
		NONE,
	};

	public static bool IsGoldLeague(uint score)
	{
		return score >= GetLeagueBorder(LEAGUE_TYPE.GOLD);
	}

	public static bool IsSilverLeague(uint score)
	{
		return score >= GetLeagueBorder(LEAGUE_TYPE.SILVER);
	}

	public static bool IsBronzeLeague(uint score)
	{
		return score >= GetLeagueBorder(LEAGUE_TYPE.BRONZE);
	}

	public LEAGUE_TYPE league {
		get {
			object origin;
			// Once stored, the league is reused even if the borders later change.
			if (data.TryGetValue(LEAGUE, out origin)) {
				return (LEAGUE_TYPE)(Int32.Parse(origin as string));
			}
			LEAGUE_TYPE type = CalculateLeague(score);
			data[LEAGUE] = ((int)type).ToString();
			return type;
		}
		private set {
			data[LEAGUE] = ((int)value).ToString();
		}
	}

	private static LEAGUE_TYPE CalculateLeague(uint score) {
		Array types = Enum.GetValues(typeof(LEAGUE_TYPE));
		// Enum.GetValues yields GOLD, SILVER, BRONZE, NONE in value order, so the highest league
		// reached wins; with borders 1000/500/100, a score of 700 fails GOLD and returns SILVER.
		// NONE has border 0 and matches any remaining score.
		foreach (int i in types) {
			LEAGUE_TYPE type = (LEAGUE_TYPE)i;
			if (score >= GetLeagueBorder(type)) {
				return type;
			}
		}
		return LEAGUE_TYPE.NONE;
	}

	public static uint GetLeagueBorder(LEAGUE_TYPE type) {
		if (type == LEAGUE_TYPE.NONE) {
			return 0;
		}
		uint border = LocalLeaderboardCache.GetScoreBorder(type);
		if (border != 0) {
			return border;
		}
		// Builds constant keys such as RANKING_GOLD_BORDER from the enum name.
		string borderConstId = string.Format("RANKING_{0}_BORDER", type.ToString());
		return (uint)SingletonWithoutMono<CsvDataManager.Constants>.Instance.Get(borderConstId);
	}

	/// <summary>
	/// クローバーを送れるかどうか
	/// コード上の表記に対して他の実装と合わせるため命名・二重否定を外した
	/// </summary>
	public bool canSendClover {
		get {
			return !message_blocked;
		}
	}
}
