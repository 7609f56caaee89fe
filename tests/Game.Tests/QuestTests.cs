/*
 * Tests the quest system by resetting the engine and local user data, then raising game events on
 * the shared quest event dispatcher and checking how each quest counts them. It covers quests
 * built from table rows, composite quests, the character and theme unlock chains, and achievement
 * quests. Stored JSON is fed back through BaseQuest.RestorePolymorphicInstance to confirm that the
 * concrete type and progress survive. Each test calls NewUser first, so it starts from the reset
 * engine state.
 */
using System.Collections.Generic;
using CsvDataManager;
using UnityEngine;
using Xunit;

public class QuestTests
{
	/// <summary>
	/// Quests under test receive events raised through this single shared instance; raising events
	/// here is the only way the tests feed them progress.
	/// </summary>
	static QuestEventDispatcher Events { get { return SingletonWithoutMono<QuestEventDispatcher>.Instance; } }

	static UserDataManager NewUser()
	{
		// The reset comes before the load, so user data is loaded into fresh engine state; the
		// returned manager is the same singleton that later calls reach.
		EngineHost.Reset();
		SingletonWithoutMono<UserDataManager>.Instance.LoadLocalUserData();
		return SingletonWithoutMono<UserDataManager>.Instance;
	}

	// RESULT_UPDATE: character id, score, coins, max combo.
	static void RaiseResult(int characterId, uint score, uint coins, uint maxCombo)
	{
		// The handlers read these boxed values by position, so the order must match the object
		// arrays used in EachHandlerReadsItsEventArguments.
		Events.Raise(OzEventType.RESULT_UPDATE, characterId, score, coins, maxCombo);
	}

	[Fact]
	public void QuestFromTableCountsRaisedEventsToItsQuotaAndCompletesOnce()
	{
		NewUser();
		var quest = new QuestFromCsv(7000001); // take 50 coins (item 1100000)
		int completions = 0;
		// The callback counts completions, which lets the test prove the quest fires exactly once.
		quest.Register(self => completions++);

		// Item 1100002 does not match the quest, so it adds nothing; only the 49 matching events
		// below count, which leaves the amount at 49.
		Events.Raise(OzEventType.ITEM_TAKEN, 1100002);
		for (int i = 0; i < 49; i++)
		{
			Events.Raise(OzEventType.ITEM_TAKEN, 1100000);
		}
		Assert.Equal(49, quest.currentAmount);
		Assert.False(quest.isAchieved);

		// Stored progress comes back with the quest.
		var restored = BaseQuest.RestorePolymorphicInstance(new JsonEncryptor(new Dictionary<string, object>(quest.datas.encryptedJson)));
		// Restoring from a copy of the encrypted JSON yields the concrete QuestFromCsv type, not
		// only a BaseQuest.
		Assert.IsType<QuestFromCsv>(restored);
		Assert.Equal(49, restored.currentAmount);

		// The 50th event reaches the quota. The 51st must neither push the amount past 50 nor fire
		// the callback a second time.
		Events.Raise(OzEventType.ITEM_TAKEN, 1100000);
		Events.Raise(OzEventType.ITEM_TAKEN, 1100000);
		Assert.True(quest.isAchieved);
		Assert.Equal(1, completions);
		Assert.Equal(50, quest.currentAmount);
	}

	[Fact]
	public void EachHandlerReadsItsEventArguments()
	{
		NewUser();
		var table = SingletonWithoutMono<CsvDataManager.Quest>.Instance;

		DataQuest play = table.GetQuest(7000003); // 3 games with the bear
		// HandleEvent takes the raw event arguments, the quest row and the current amount, and
		// returns the amount the quest should hold afterwards. A game with character 2000000 gives
		// 1; with 2000001 it gives 0.
		Assert.Equal(1, play.handler.HandleEvent(new object[] { 2000000, 10u, 0u, 0u }, play, 0));
		Assert.Equal(0, play.handler.HandleEvent(new object[] { 2000001, 10u, 0u, 0u }, play, 0));

		DataQuest coins = table.GetQuest(7000002); // 300 coins in one run: best run counts, capped
		// Worked example: the first run holds 120. A later run of 80 keeps 120, because only the
		// best run counts. A run of 900 is capped at the 300 quota.
		Assert.Equal(120, coins.handler.HandleEvent(new object[] { 2000000, 10u, 120u, 0u }, coins, 0));
		Assert.Equal(120, coins.handler.HandleEvent(new object[] { 2000000, 10u, 80u, 0u }, coins, 120));
		Assert.Equal(300, coins.handler.HandleEvent(new object[] { 2000000, 10u, 900u, 0u }, coins, 120));

		DataQuest league = table.GetQuest(7000004); // bronze (2) or higher: one league above NONE
		Assert.Equal(1, league.quota);
		// Score 9999 stays below the threshold and gives 0. Both 10000 and 500000 give 1, the
		// quota, so a higher league does not count for more.
		Assert.Equal(0, league.handler.HandleEvent(new object[] { 2000000, 9999u, 0u, 0u }, league, 0));
		Assert.Equal(1, league.handler.HandleEvent(new object[] { 2000000, 10000u, 0u, 0u }, league, 0));
		Assert.Equal(1, league.handler.HandleEvent(new object[] { 2000000, 500000u, 0u, 0u }, league, 0));

		DataQuest combo = table.GetQuest(7000005);
		// A max combo of 60 with 7 already held gives 50, not 60 or 67, so the amount is capped
		// rather than added.
		Assert.Equal(50, combo.handler.HandleEvent(new object[] { 2000000, 10u, 0u, 60u }, combo, 7));

		DataQuest die = table.GetQuest(7000006);
		// The DIED handler reads a single argument: 1200002 counts and 1200000 does not.
		Assert.Equal(1, die.handler.HandleEvent(new object[] { 1200002 }, die, 0));
		Assert.Equal(0, die.handler.HandleEvent(new object[] { 1200000 }, die, 0));

		DataQuest ability = table.GetQuest(7000007);
		// Both arguments must match: the same second value with character 2000001 gives 0.
		Assert.Equal(1, ability.handler.HandleEvent(new object[] { 2000000, 3000001 }, ability, 0));
		Assert.Equal(0, ability.handler.HandleEvent(new object[] { 2000001, 3000001 }, ability, 0));
	}

	[Fact]
	public void CompositeQuestIsAchievedWhenAllSubquestsAre()
	{
		NewUser();
		var quest = new CompositeQuest(1, new[] { 7000005, 7000006 });
		int completions = 0;
		quest.Register(self => completions++);

		// The composite's currentAmount counts achieved subquests. A combo of 55 completes the
		// combo subquest, so the amount becomes 1; the matching DIED event then completes the
		// second subquest and the whole quest.
		RaiseResult(2000000, 10u, 0u, 55u);
		Assert.Equal(1, quest.currentAmount);
		Assert.False(quest.isAchieved);

		Events.Raise(OzEventType.DIED, 1200002);
		Assert.True(quest.isAchieved);
		Assert.Equal(1, completions);
	}

	[Fact]
	public void CharacterUnlockQuestUnlocksItsCharacterAndMovesOn()
	{
		UserDataManager user = NewUser();
		CharacterUnlockQuest quest = user.GetCharacterUnlockQuest();

		// No character is returned before any progress, and the target is 2000002 afterwards.
		Assert.Null(quest.CheckCompletionAndAdvance());
		Assert.Equal(2000002, quest.targetId); // the fox: take 50 coins and earn 300 in a run
		for (int i = 0; i < 50; i++)
		{
			Events.Raise(OzEventType.ITEM_TAKEN, 1100000);
		}
		// Fifty coins complete only one of the fox's two requirements, so the check still returns
		// null.
		Assert.Null(quest.CheckCompletionAndAdvance());
		RaiseResult(2000000, 10u, 300u, 0u);

		// Completion returns the character, marks it UNLOCKED, records it as the unlocked id,
		// moves the target to 2000003 and resets currentAmount to 0.
		DataCharacter fox = quest.CheckCompletionAndAdvance();
		Assert.Equal(2000002, fox.id);
		Assert.Equal(DataCharacter.Status.UNLOCKED, fox.lockedStatus);
		Assert.Equal(2000002, user.GetUnlockedCharacterId());
		Assert.Equal(2000003, quest.targetId);
		Assert.Equal(0, quest.currentAmount);
	}

	[Fact]
	public void UnlockChainWaitsWhenOnlyTheFacebookCharacterIsLocked()
	{
		UserDataManager user = NewUser();
		// With 2000002 and 2000003 already unlocked, the chain parks: targetId becomes -1 and the
		// only subquest waits for a content update, which is never achieved here.
		user.UnlockCharacter(2000002);
		user.UnlockCharacter(2000003);
		CharacterUnlockQuest quest = user.GetCharacterUnlockQuest();

		Assert.Null(quest.CheckCompletionAndAdvance());
		Assert.Equal(-1, quest.targetId);
		Assert.IsType<WaitContentUpdateForQuest>(quest.subquests.Get(0));
		Assert.False(quest.isAchieved);
	}

	[Fact]
	public void ThemeUnlockQuestOwnsItsThemeThenWaitsForContent()
	{
		UserDataManager user = NewUser();
		var data = new Dictionary<string, object>();
		// A bare record holding only "type" 4 restores as a ThemeUnlockQuest, so the stored type
		// selects the subclass.
		new JsonEncryptor(data).Set("type", 4);
		var quest = (ThemeUnlockQuest) BaseQuest.RestorePolymorphicInstance(new JsonEncryptor(data));

		Assert.Null(quest.CheckCompletionAndAdvance());
		Assert.Equal(4000002, quest.targetId);
		RaiseResult(2000000, 10u, 300u, 0u);

		// Completing the quest returns theme 4000002 and makes it owned; the chain then parks the
		// same way the character chain does.
		Assert.Equal(4000002, quest.CheckCompletionAndAdvance().id);
		Assert.True(user.GetThemeStatus().IsOwned(4000002));
		Assert.Equal(-1, quest.targetId);
		Assert.IsType<WaitContentUpdateForQuest>(quest.subquests.Get(0));
		Assert.False(quest.isAchieved);
	}

	[Fact]
	public void AchievementQuestProgressesAndKeepsItsAchievementId()
	{
		NewUser();
		DataAchievement bronze = SingletonWithoutMono<Achievements>.Instance.achievementsList.Find(a => a.id == 6100003);
		var quest = new QuestForAchievement(bronze);
		// A null callback is accepted.
		quest.Register(null);

		RaiseResult(2000000, 9000u, 0u, 0u);
		// The 9000 run leaves progressRatio at exactly 0; the 12000 run achieves the quest.
		Assert.Equal(0f, quest.progressRatio);
		RaiseResult(2000000, 12000u, 0u, 0u);
		Assert.True(quest.isAchieved);
		Assert.Equal("ACH_BRONZE_LEAGUE", quest.achievementId);

		// Restoring from the live datas object, not a copy, also keeps the achieved state.
		var restored = BaseQuest.RestorePolymorphicInstance(quest.datas);
		Assert.IsType<QuestForAchievement>(restored);
		Assert.True(restored.isAchieved);
	}
}
