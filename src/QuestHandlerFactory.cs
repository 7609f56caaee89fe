/*
 * Maps each quest type to one handler object that turns a game event into new quest progress.
 * GetHandlerFor builds a handler on its first request through CreateHandlerFor and keeps it in a
 * static array slot indexed by the enum's integer value, so later calls share that instance. Each
 * handler names the event type it needs. In HandleEvent it reads values from the event's argument
 * array and returns the updated amount, or the current amount when the event does not apply.
 * Several RESULT_UPDATE handlers read the same argument layout: character id at 0, score at 1,
 * coins at 2 and max combo at 3.
 */
using UnityEngine;

/// <summary>
/// 達成状況が更新されるタイミングで、実行する更新用メソッドを提供するクラス
/// </summary>
public static class QuestHandlerFactory  {

	// 作成したハンドラを格納する配列
	private static BaseQuestHandler[] cache = new BaseQuestHandler[8];

	public static BaseQuestHandler GetHandlerFor(QuestType type) {
		// The enum value is used directly as the slot index, so a type whose value is 8 or more
		// throws IndexOutOfRangeException here.
		var index = (int)type;
		if (cache[index] == null) {
			cache[index] = CreateHandlerFor(type);
		}
		return cache[index];
	}

	private static BaseQuestHandler CreateHandlerFor(QuestType type) {
		// QuestHandlerの作成
		switch (type) {
		case QuestType.PLAY_GAME_WITH_SPECIFIC_CHARACTER:
			return new QuestHandlerForPlayGameWithSpecificCharacter();
		case QuestType.ACTIVATE_COMBO_BUFF_BY_CHARACTER_ABILITY:// 【〇回〇を出現させる】
			return new QuestHandlerForActivateComboBuffByCharacterAbility();
		case QuestType.ACHIEVE_MAX_COMBO_COUNT:// 【1プレイでコンボ〇達成する】
			return new QuestHandlerForAchieveMaxComoCount();
		case QuestType.TAKE_ITEMS:// 【〇を〇個取る】
			return new QuestHandlerForTakeItems();
		case QuestType.GET_SPECIFIC_LEAGUE_OR_HIGHER:// 【〇リーグに到達する】
			return new QuestHandlerForGetSpecificLeagueOrHigher();
		case QuestType.DIE_BY_SPECIFIC_OBSTACLE:// 【〇で死ぬ】
			return new QuestHandlerForDieBySpecificObstacle();
		case QuestType.EARN_COINS_DURING_SINGLE_GAME:// 【1プレイで〇コイン獲得する】
			return new QuestHandlerForEarnCoinsDuringSingleGame();
		// Types without a case return null, and the slot stays empty, so each later call for them
		// tries again and returns null again.
		default:
			break;
		}
		return null;
	}
}

// 【1プレイでコンボ〇達成する】を管理するハンドラ
public class QuestHandlerForAchieveMaxComoCount : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.RESULT_UPDATE;}}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// 引数の型変換
		var maxComboCount = ConvertUintParamToInt(args[3]);
		// クエストの現在値
		return CalculateCurrentValue(maxComboCount, currentAmount, questData);
	}
}

// 【〇回〇を出現させる】を管理するハンドラ
public class QuestHandlerForActivateComboBuffByCharacterAbility : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.COMBO_BUFF_ACTIVATED;}}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// Unboxes the character id from args[0] and the buff id from args[1], so the static
		// overload below can also be called directly with plain ints.
		return HandleEvent((int)args[0], (int)args[1], questData, currentAmount);
	}

	/// <summary>
	/// Adds one only when all three checks pass: the quest accepts the character, that character's
	/// current level buff is a combo buff, and the buff's second argument equals buffId. Any failed
	/// check returns the amount unchanged.
	/// </summary>
	public static int HandleEvent(int characterId, int buffId, DataQuest questData, int currentAmount) {
		// 対象のキャラかどうか
		if (!questData.IsContainedIdOrAllowedAll(characterId)) {
			return currentAmount;
		}
		// バフの種類
		var characterData = SingletonWithoutMono<CsvDataManager.Character>.Instance.GetCharacter(characterId);
		// The buff comes from the character's level data rather than from the event, so buffId is
		// only compared against it.
		var buff = characterData.GetLevelData().buff.buffInstance;
		if (buff.TYPE != BuffManager.BuffType.COMBO_BUFF) {
			return currentAmount;
		}
		// 指定したコンボバフかどうか
		if ((int)buff.args[1] != buffId) {
			return currentAmount;
		}
		return currentAmount + 1;
	}
}

// 【〇で死ぬ】を管理するハンドラ
public class QuestHandlerForDieBySpecificObstacle : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.DIED; }}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// The first event argument goes to CountIfContainedId, the same base helper that the play
		// and item handlers use.
		return CountIfContainedId((int)args[0], questData, currentAmount);
	}
}

// 【〇で〇回プレイする】を管理するハンドラ
public class QuestHandlerForPlayGameWithSpecificCharacter : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.RESULT_UPDATE;}}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// args[0] is the id of the character that played the game.
		return CountIfContainedId((int)args[0], questData, currentAmount);
	}
}

// 【〇を〇個取る】を管理するハンドラ
public class QuestHandlerForTakeItems : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.ITEM_TAKEN;}}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// args[0] is the id of the item taken.
		return CountIfContainedId((int)args[0], questData, currentAmount);
	}
}

// 【〇リーグに到達する】を管理するハンドラ
public class QuestHandlerForGetSpecificLeagueOrHigher : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.RESULT_UPDATE;}}

	// The CSV gives the league (GOLD = 0); progress counts leagues above NONE, so a higher league is more.
	public override int AdjustQuota(int rawQuota) {
		// Converts the quota with the same ToRank mapping, so the quota and the progress value are
		// compared on one scale.
		return ToRank((DataRankingFriend.LEAGUE_TYPE)rawQuota);
	}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// args[1] is the score of the game.
		var score = (uint)args[1];
		// Walks the leagues in enum order from GOLD and stops at the first border the score
		// reaches. A score below every border leaves the amount unchanged.
		for (var league = DataRankingFriend.LEAGUE_TYPE.GOLD; league < DataRankingFriend.LEAGUE_TYPE.NONE; league++) {
			if (score >= DataRankingFriend.GetLeagueBorder(league)) {
				return CalculateCurrentValue(ToRank(league), currentAmount, questData);
			}
		}
		return currentAmount;
	}

	private static int ToRank(DataRankingFriend.LEAGUE_TYPE league) {
		// Example: GOLD (0) maps to NONE's integer value, and the league just before NONE maps to
		// 1, so leagues earlier in the enum give larger ranks.
		return DataRankingFriend.LEAGUE_TYPE.NONE - league;
	}
}

// 【1プレイで〇コイン獲得する】を管理するハンドラ
public class QuestHandlerForEarnCoinsDuringSingleGame : BaseQuestHandler {

	public override OzEventType requireEventType { get { return OzEventType.RESULT_UPDATE;}}

	public override int HandleEvent(object[] args, DataQuest questData, int currentAmount) {
		// args[2] is the coins earned in the game.
		var coins = ConvertUintParamToInt(args[2]);
		return CalculateCurrentValue(coins, currentAmount, questData);
	}
}
