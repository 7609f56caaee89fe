/*
 * Tests that user data kept as JsonEncryptor dictionaries, with each value encrypted by the
 * JsonHelper singleton, survives a plain-JSON round trip. Messages with gifts, high scores, event
 * counters, lobby ad views, strings and nested lists are all checked. ThroughWire decrypts a
 * cloned tree, serializes it, parses it back and encrypts again, and the tests read the result
 * through the same wrapper types. Further tests cover reads of unreadable ciphertext, list removal
 * by type, EncryptValue in both directions, and a CustomCoroutine trigger fired inside its own
 * step.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using Xunit;

// User data kept as encrypted JSON, sent and received as plain JSON text.
public class UserDataJsonTests
{
	static JsonHelper helper { get { return SingletonWithoutMono<JsonHelper>.Instance; } }

	// What the server gets (values decrypted) and what comes back (values encrypted again).
	static JsonEncryptor ThroughWire(JsonEncryptor data, out string wireText)
	{
		// Working on a clone keeps the caller's stored tree encrypted. EncryptAllValues with false
		// decrypts every value in place, and with true encrypts them again, including values
		// inside nested lists.
		var plain = helper.CloneDictinary(data.encryptedJson);
		helper.EncryptAllValues(plain, false);
		wireText = Json.Serialize(plain);
		var received = (Dictionary<string, object>)Json.Deserialize(wireText);
		helper.EncryptAllValues(received, true);
		return new JsonEncryptor(received);
	}

	[Fact]
	public void UserDataRoundTripsThroughPlainJson()
	{
		var root = new JsonEncryptor(new Dictionary<string, object>());

		var message = new DataMessage();
		message.messageId = 7;
		// Stored as a long and read back later as the double 1700000000d.
		message.expireAt = 1700000000;
		var gifts = new UserItemList(new List<object>());
		gifts.Add(new FreeCoins(300));
		gifts.Add(new CharacterCoupon(2000001, 2));
		message.gifts = gifts;
		// root.GetList("messages") gives the backing list, which MessageList wraps and appends to.
		new MessageList(root.GetList("messages")).Add(message);

		var highScore = new HighScore();
		highScore.score = 123456u;
		highScore.maxCombo = 40;
		highScore.characterId = 2000002;
		highScore.achievedTime = 1700000123;
		root.SetSubJsonObject("highScore", highScore.datas);

		var counter = new EventItemCounter(root.GetSubJsonObject("eventItems"));
		counter.honeys = 3;
		counter.ducks = 5;

		var adView = new DailyLobbyAdvertiseView(root.GetSubJsonObject("lobbyAd"));
		// The first call counts 1 and the second returns 2.
		adView.IncreaseViewCount();
		Assert.Equal(2, adView.IncreaseViewCount());

		root.GetList("nicknames").Add(helper.EncryptValue("bee"));
		// A comma and escaped quotes check that JSON escaping survives the round trip.
		root.GetList("nicknames").Add(helper.EncryptValue("honey, \"dear\""));
		root.GetList("grid").Add(new List<object> { helper.EncryptValue(4) });

		// Stored values are encrypted; the wire carries them plain.
		Assert.DoesNotContain("123456", Json.Serialize(root.encryptedJson));
		string wire;
		var received = ThroughWire(root, out wire);
		// On the wire the score is plain and quoted as a string.
		Assert.Contains("\"123456\"", wire);

		var receivedMessage = new MessageList(received.GetList("messages"))[0];
		Assert.Equal(7, receivedMessage.messageId);
		Assert.Equal(1700000000d, receivedMessage.expireAt);
		// The flag was never set, so it reads back false.
		Assert.False(receivedMessage.isAccepted);
		var receivedGifts = receivedMessage.gifts;
		Assert.Equal(2, receivedGifts.Count);
		Assert.Equal(300, Assert.IsType<FreeCoins>(receivedGifts[0]).amount);
		var coupon = Assert.IsType<CharacterCoupon>(receivedGifts[1]);
		Assert.Equal(2000001, coupon.targetId);
		Assert.Equal(2, coupon.amount);

		var receivedHighScore = new HighScore(received.GetSubJsonObject("highScore"));
		Assert.Equal(123456u, receivedHighScore.score);
		Assert.Equal(40, receivedHighScore.maxCombo);
		Assert.Equal(2000002, receivedHighScore.characterId);
		Assert.Equal(1700000123d, receivedHighScore.achievedTime);

		var receivedCounter = new EventItemCounter(received.GetSubJsonObject("eventItems"));
		Assert.Equal(3, receivedCounter.honeys);
		Assert.Equal(5, receivedCounter.ducks);

		Assert.Equal(2, new DailyLobbyAdvertiseView(received.GetSubJsonObject("lobbyAd")).GetViewCount());

		var nicknames = received.GetList("nicknames");
		// EncryptValue with false decrypts, which turns the received values back into the original
		// strings.
		Assert.Equal("bee", helper.EncryptValue(nicknames[0], false));
		Assert.Equal("honey, \"dear\"", helper.EncryptValue(nicknames[1], false));
		// A list in a list goes through too, and the stored copy stays encrypted.
		Assert.Equal("4", helper.EncryptValue(((List<object>)received.GetList("grid")[0])[0], false));
		Assert.Equal("4", helper.EncryptValue(((List<object>)root.GetList("grid")[0])[0], false));
	}

	[Fact]
	public void LobbyAdViewsOfAnEarlierDayAreNotCounted()
	{
		var adView = new DailyLobbyAdvertiseView(new JsonEncryptor(new Dictionary<string, object>()));
		adView.IncreaseViewCount();
		// Stamping the stored year as 2000 makes the saved count belong to an earlier day: it
		// reads 0, and the next increase starts again at 1.
		adView.datas.Set("dateYear", 2000);

		Assert.Equal(0, adView.GetViewCount());
		Assert.Equal(1, adView.IncreaseViewCount());
	}

	[Fact]
	public void ValueEncryptedInAnEarlierSessionReadsAsTheDefault()
	{
		string earlier = AES256Cipher.AES_encrypt("12345", new byte[16]);
		var data = new JsonEncryptor(new Dictionary<string, object> { { "score", earlier } });

		// Ciphertext the helper cannot read falls back to the default, 0u; a key that is absent,
		// "blocked", reads false.
		Assert.Equal(0u, new HighScore(data).score);
		Assert.False(helper.GetEncryptDataToBool(data.encryptedJson, "blocked"));
	}

	[Fact]
	public void GiftsSetOnAMessageReadBack()
	{
		var message = new DataMessage();
		var gifts = new UserItemList(new List<object>());
		gifts.Add(new FreeCoins(10));
		message.gifts = gifts;

		Assert.Equal(10, message.gifts[0].amount);
	}

	[Fact]
	public void MessageWithoutParametersHasNone()
	{
		Assert.Null(new DataMessage().messageParams);
	}

	[Fact]
	public void RemovingFromAListRemovesAdjacentMatches()
	{
		var list = new List<object>();
		// Entries of types 1, 1, 2 and 1 are stored with encrypted "T" values.
		foreach (int type in new[] { 1, 1, 2, 1 })
		{
			var item = new Dictionary<string, object>();
			helper.SetEncryptData(item, "T", type);
			list.Add(item);
		}

		// All three type-1 entries are removed, including the last one, which is not next to the
		// others; only the type-2 entry is left.
		helper.RemoveJsonDataToList(list, 1);

		Assert.Single(list);
		Assert.False(helper.IsContainInList(list, 1));
		Assert.True(helper.IsContainInList(list, 2));
	}

	[Fact]
	public void EncryptValueEncryptsByDefault()
	{
		string encrypted = helper.EncryptValue(1700000000L);

		Assert.NotEqual("1700000000", encrypted);
		// Decrypting the result gives back the number's text.
		Assert.Equal("1700000000", helper.EncryptValue(encrypted, false));
	}

	// BaseCollection's start answer may arrive inside the step that asked for it.
	[Fact]
	public void CoroutineTriggerFiredDuringAStepIsNotLost()
	{
		var steps = new List<string>();
		CustomCoroutine.MoveNextTrigger later = null;
		// Start hands the routine a trigger that advances it.
		CustomCoroutine.Start(moveNext => Routine(moveNext, steps, t => later = t));

		Assert.Equal(new[] { "first", "second" }, steps);
		later();
		Assert.Equal(new[] { "first", "second", "third" }, steps);
	}

	static System.Collections.IEnumerator Routine(CustomCoroutine.MoveNextTrigger moveNext, List<string> steps, Action<CustomCoroutine.MoveNextTrigger> keep)
	{
		steps.Add("first");
		// Firing the trigger during the first step is remembered, so "second" runs without any
		// outside call. The routine then stops until the kept trigger is fired.
		moveNext();
		yield return null;
		steps.Add("second");
		keep(moveNext);
		yield return null;
		steps.Add("third");
	}
}
