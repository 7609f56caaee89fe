/*
 * Tests the CSV layer and the data tables built from the shipped resource files. CsvParser is
 * driven directly over strings. CsvUtil.ParseCsvData reads a temporary folder swapped in through
 * EngineHost.ResourcesRoot. The table singletons are queried after EngineHost.Reset, so each test
 * starts from freshly loaded data. Expected ids, names and counts come from the shipped files, so
 * editing those files means editing these asserts.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CsvDataManager;
using UnityEngine;
using Xunit;

public class DataTablesTests
{
	/// <summary>
	/// Copies each row into a new list so that Assert.Equal can compare plain string sequences.
	/// </summary>
	static List<List<string>> ReadAll(CsvParser parser)
	{
		var rows = new List<List<string>>();
		while (parser.HasNextRow())
		{
			rows.Add(new List<string>(parser.NextRow()));
		}
		return rows;
	}

	[Fact]
	public void ParserSplitsCellsOnDelimitersOutsideQuotesAndKeepsEmptyCells()
	{
		// Row one covers a quoted comma, an empty cell, doubled quotes that unescape to "q", a
		// backslash-n that becomes a real newline, an inner doubled quote and an empty quoted
		// cell. The CRLF ends that row, the lone LF yields an empty second row, and the trailing
		// comma after last gives an empty third cell.
		string text = "1,\"a,b\",,\"\"\"q\"\"\",x\\ny,\"a\"\"b\",\"\"\r\n\n2,last,";
		// Every parser here is given the full length of its text as the second argument.
		var rows = ReadAll(new CsvParser(text, text.Length));

		Assert.Equal(3, rows.Count);
		Assert.Equal(new[] { "1", "a,b", "", "\"q\"", "x\ny", "a\"b", "" }, rows[0]);
		Assert.Empty(rows[1]);
		Assert.Equal(new[] { "2", "last", "" }, rows[2]);

		// With ';' as the delimiter the comma is ordinary text, so "a,b" stays one cell.
		var semicolons = new CsvParser("7;a,b;;1", 8, ';');
		CsvRow row = semicolons.NextRow();
		Assert.Equal(new[] { "7", "a,b", "", "1" }, row);
		// An empty cell reads as 0 and false, and "1" reads as true. Index 4 is past the four
		// cells and throws a plain Exception, as does NextRow after the last row.
		Assert.Equal(0, row.GetInt(2));
		Assert.False(row.GetBool(2));
		Assert.True(row.GetBool(3));
		Assert.Throws<Exception>(() => row.GetString(4));
		Assert.False(semicolons.HasNextRow());
		Assert.Throws<Exception>(() => semicolons.NextRow());

		// The data's decimal point reads the same on a device whose culture writes a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The invariant culture is cloned and only its separators are swapped. GetFloat must still
		// read "1.5" as 1.5, so it cannot be parsing with the current culture.
		var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			Assert.Equal(1.5f, new CsvParser("1.5", 3).NextRow().GetFloat(0));
		}
		finally
		{
			// Restores the thread's culture even when the assert fails, so later tests on this
			// thread are unaffected.
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void LoaderLogsARowItCannotReadAndGoesOn()
	{
		EngineHost.Reset();
		string root = EngineHost.ResourcesRoot;
		string temp = Path.Combine(Path.GetTempPath(), "csv_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(temp, "Csv"));
		// Three lines with an empty middle one. The callback reads cell 1 of each row, so ids 1
		// and 3 come from the outer lines.
		File.WriteAllText(Path.Combine(temp, "Csv", "broken.txt"), "50,1\n\n50,3\n");
		var ids = new List<int>();
		var logged = new List<LogType>();
		Application.LogCallback onLog = (condition, stackTrace, type) => logged.Add(type);
		// The handler is removed in finally, so it does not see logs from other tests.
		Application.logMessageReceived += onLog;
		try
		{
			// Resources are read from a folder holding only Csv/broken.txt. The root is restored
			// before that folder is deleted.
			EngineHost.ResourcesRoot = temp;
			// The table is named without folder or extension, yet the file read is Csv/broken.txt.
			CsvUtil.ParseCsvData("broken", (parser, row, category) => ids.Add(row.GetInt(1)));
		}
		finally
		{
			Application.logMessageReceived -= onLog;
			EngineHost.ResourcesRoot = root;
			Directory.Delete(temp, true);
		}
		// The empty row has no category cell: it is logged, and the next row is read.
		Assert.Equal(new[] { 1, 3 }, ids);
		Assert.Equal(new[] { LogType.Exception }, logged);
	}

	[Fact]
	public void CharacterBuffItemAndObstacleTablesLoadFromTheShippedFiles()
	{
		EngineHost.Reset();
		var characters = SingletonWithoutMono<CsvDataManager.Character>.Instance;
		// Ids come out in table order. GetDefaultCharacterList is a subset of that list, here its
		// first two ids.
		Assert.Equal(new[] { 2000000, 2000001, 2000002, 2000003, 2000400 }, characters.GetCharacterList().Select(c => c.id));
		Assert.Equal(2000000, CsvDataManager.Character.DEFAULT_CHARACTER_ID);
		Assert.Equal(new[] { 2000000, 2000001 }, characters.GetDefaultCharacterList().Select(c => c.id));

		DataCharacter fox = characters.GetCharacter(2000002);
		Assert.Equal(new[] { 7000001, 7000002 }, fox.questIds);
		// defaultStatus comes from the row: 2000002 starts locked. 2000001 starts unlocked with a
		// price of 3000, which the lobby tests pay.
		Assert.Equal(DataCharacter.Status.LOCKED, fox.defaultStatus);
		Assert.Equal(DataCharacter.Status.UNLOCKED, characters.GetCharacter(2000001).defaultStatus);
		Assert.Equal(3000, (int)characters.GetCharacter(2000001).purchasePrice);
		Assert.Equal("Characters/Lobby/Fox", fox.GetLevelData().lobbyPrefab);
		Assert.Equal("Fox", fox.localizedName);

		DataBuff combo = fox.GetLevelData().buff;
		// The level's buff holds a buff instance whose args carry the linked buff id at index 1.
		// The description fills in that id and a 5 s duration.
		Assert.Equal(BuffManager.BuffType.COMBO_BUFF, combo.buffInstance.TYPE);
		Assert.Equal(3000001, (int)combo.buffInstance.args[1]);
		Assert.Equal("Combo +10% (buff 3000001) for 5 s", combo.description);
		// An unknown buff id throws NullReferenceException instead of returning null.
		Assert.Throws<NullReferenceException>(() => SingletonWithoutMono<CsvDataManager.Buff>.Instance.GetBuff(3000099));

		DataItem magnet = SingletonWithoutMono<Item>.Instance.GetItem(Item.MAGNETIC);
		Assert.Equal("Item/Buff/Magnet", magnet.prefabPath);
		Assert.Equal(5f, magnet.buffDuration);
		Assert.Equal(BuffManager.BuffType.MAGNET, magnet.buff.buffInstance.TYPE);
		// Coins carry no buff, so their buff is null.
		Assert.Null(SingletonWithoutMono<Item>.Instance.GetItem(Item.COIN).buff);
		// Subcategory lists are compared as ordered sequences, so the order of table rows matters.
		Assert.Equal(new[] { "Coin", "Buff", "Default" }, SingletonWithoutMono<Item>.Instance.itemSubcategories);

		var obstacles = SingletonWithoutMono<Obstacle>.Instance;
		Assert.Equal(3, obstacles.obstacleDatas.Count);
		Assert.Equal(0.5f, obstacles.obstacleDatas[1].speedDropRatio);
		Assert.True(obstacles.obstacleDatas[0].isDestructable);
		Assert.Equal(new[] { "Road", "Vehicle" }, obstacles.obstacleSubcategories);
	}

	[Fact]
	public void ShopQuestAndOtherTablesLoadFromTheShippedFiles()
	{
		EngineHost.Reset();
		var shop = CashShopProductList.Instance;
		// The Google Play row of a multi-row product is used; the other store's row is skipped.
		DataShopProduct chest = shop.GetProduct("coins_6000");
		Assert.Equal(8000002, chest.id);
		Assert.Equal("Coin Chest, big", chest.name);
		Assert.Equal(5900f, chest.productPrice);
		Assert.Equal(PRICE_TYPE.PAID_COIN, chest.productType);
		Assert.Equal(6000, (int)chest.productStock);
		// The other store's product id is not found at all, so its lookup gives null.
		Assert.Null(shop.GetProduct("ios_coins_6000"));
		Assert.Equal(8000003, shop.GetProduct(8000003).id);
		// Filtering by price type returns the two paid-coin products in id order. 8000003 is not
		// among them.
		Assert.Equal(new[] { 8000001, 8000002 }, shop.GetProductsList(PRICE_TYPE.PAID_COIN).Select(p => p.id));

		DataPackage starter = SingletonWithoutMono<Package>.Instance.Get(9000001);
		Assert.Equal(9000001, SingletonWithoutMono<Package>.Instance.GetFirst().id);
		Assert.Equal("Starter Pack", starter.localizedName);
		Assert.Equal(3300, (int)starter.price);
		// Package contents are built as UserItem subclasses in table order: coins, a character,
		// then a coupon.
		Assert.Equal(new[] { typeof(FreeCoins), typeof(FreeCharacter), typeof(CharacterCoupon) },
			starter.contents.Cast<UserItem>().Select(i => i.GetType()));
		Assert.Single(SingletonWithoutMono<Package>.Instance.Get(9000002).contents);
		Assert.NotNull(starter.thumbImage);
		Assert.NotNull(SingletonWithoutMono<Package>.Instance.Get(9000002).thumbImage);
		// The purchase error key must have real text in the localization table, not come back as
		// the key.
		Assert.NotEqual("PURCHASE_ERROR_INVALID_PRODUCT", Localization.Get("PURCHASE_ERROR_INVALID_PRODUCT"));

		Assert.Equal(3, SingletonWithoutMono<Currency>.Instance.GetAllCurrency().Count);
		Assert.Equal("ATTENDANCE", SingletonWithoutMono<CsvDataManager.Event>.Instance.GetEventsList()[0].eventName);
		Assert.Equal(60, SingletonWithoutMono<Constants>.Instance.Get("CAMERA_FOV"));
		Assert.Equal(10000, SingletonWithoutMono<Constants>.Instance.Get("RANKING_BRONZE_BORDER"));
		// Constants.Get gives 0 for a key the table lacks rather than throwing.
		Assert.Equal(0, SingletonWithoutMono<Constants>.Instance.Get("NO_SUCH_KEY"));

		DataQuest takeCoins = SingletonWithoutMono<Quest>.Instance.GetQuest(7000001);
		Assert.Equal(QuestType.TAKE_ITEMS, takeCoins.type);
		Assert.Equal(50, takeCoins.quota);
		// This take-items quest counts only the ids it lists: coins count, shields do not.
		Assert.True(takeCoins.IsContainedIdOrAllowedAll(Item.COIN));
		Assert.False(takeCoins.IsContainedIdOrAllowedAll(Item.SHIELD));
		Assert.Equal("Take 50 coins", takeCoins.localizedDescription);
		// All seven consecutive quest ids from 7000001 exist in the table.
		Assert.Equal(7, Enumerable.Range(7000001, 7).Count(id => SingletonWithoutMono<Quest>.Instance.GetQuest(id) != null));

		var achievements = SingletonWithoutMono<Achievements>.Instance.achievementsList;
		Assert.Equal(new[] { "ACH_COMBO_50", "ACH_TRUCK_CRASH", "ACH_BRONZE_LEAGUE" }, achievements.Select(a => a.achievementId));
		Assert.Equal(QuestType.ACHIEVE_MAX_COMBO_COUNT, achievements[0].quest.type);
		// A league quest counts leagues above NONE: bronze is 1.
		Assert.Equal(1, achievements[2].quest.quota);
	}

	[Fact]
	public void IdsResolveToTheirTableAndNameByCategory()
	{
		EngineHost.Reset();
		// Ids fall into per-table ranges. AddCSVType turns local number 42 into theme id 4000042,
		// while 100001 is out of range and throws.
		Assert.Equal(CSVType.CHARACTER, CategoryManager.GetCSVType(2000001));
		Assert.Equal(4000042, CategoryManager.AddCSVType(42, CSVType.THEME));
		Assert.Throws<ArgumentOutOfRangeException>(() => CategoryManager.AddCSVType(100001, CSVType.THEME));

		// FindItemName resolves ids across tables: a character, a price type and an item. An
		// unknown character id and an id no table holds both give null.
		Assert.Equal("RABBIT", CsvUtil.FindItemName(2000001));
		Assert.Equal("Paid Coin", CsvUtil.FindItemName((int)PRICE_TYPE.PAID_COIN));
		Assert.Equal("Coin", CsvUtil.FindItemName(Item.COIN));
		Assert.Null(CsvUtil.FindItemName(2000999));
		Assert.Null(CsvUtil.FindItemName(1200000));
	}

	[Fact]
	public void TipLabelShowsTipsFromTheTipTable()
	{
		EngineHost.Reset();
		var tips = new[] { "Swipe left or right to change lanes.", "A magnet pulls in the coins nearby, even across lanes.",
			"A shield saves you from one crash.", "Finish quests to unlock new characters." };
		// The four shipped tips that TipLabel may put into the label.
		var go = new GameObject("Tip");
		UILabel label = go.AddComponent<UILabel>();
		go.AddComponent<TipLabel>();

		var shown = new HashSet<string>();
		// Forty samples taken 30 frames apart. Every sample must be one of the tips, and at least
		// two different tips must appear, so the shown tip changes over time.
		for (int i = 0; i < 40; ++i)
		{
			EngineHost.Run(30);
			shown.Add(label.text);
		}
		Assert.Subset(new HashSet<string>(tips), shown);
		Assert.True(shown.Count > 1);
	}

	[Fact]
	public void ThemesFromTheThemeTableGiveTheirPatternRoadObjectPathsAndTheDoorIsAnItem()
	{
		EngineHost.Reset();
		// Theme 4000002 from the shipped table. Its pattern expands to three entries, and its road
		// objects map to two resource paths.
		DataTheme forest = ThemeUnlockQuest.GetThemeList().Find(theme => theme.id == 4000002);
		Assert.Equal("Forest", forest.fileName);
		Assert.Equal(7000002, forest.unlockQuestId);
		Assert.Equal(Theme.ThemeEnvironment.NIGHT, forest.environment);
		Assert.Equal(3, forest.GeneratePattern().Length);

		var paths = new List<string>();
		IEnumerator<string> objects = forest.GetRoadObjectEnumerator();
		while (objects.MoveNext())
		{
			paths.Add(objects.Current);
		}
		Assert.Equal(new[] { "Obstacle/Road/Cone", "Item/Coin/Coin" }, paths);

		// Nested arrangements expand in place; a character id is neither obstacle nor item and is skipped.
		string json = "{\"file\":\"F\",\"name\":\"N\",\"thumb\":\"T\",\"effect\":\"\",\"unlockQuest\":0,\"environment\":\"DAY\","
			+ "\"roadObjects\":[2000000,1100007],\"sequences\":[{\"count\":5,\"random\":false,\"arrangement\":[\"a\",\"b\"]},"
			+ "{\"count\":1,\"random\":false,\"arrangement\":[[{\"count\":2,\"random\":true,\"arrangement\":[\"c\"]}]]}]}";
		// DataTheme reads an id, a comma, then JSON. The first sequence repeats [a, b] until count
		// 5 items: a b a b a. The second has count 1 over a nested sequence that yields c twice,
		// seven entries in all.
		var nested = new DataTheme("4000009," + json);
		Assert.Equal(new[] { "a", "b", "a", "b", "a", "c", "c" }, nested.GeneratePattern());
		objects = nested.GetRoadObjectEnumerator();
		// Of roadObjects 2000000 and 1100007, only 1100007 maps to a path, the shield item.
		Assert.True(objects.MoveNext());
		Assert.Equal("Item/Buff/Shield", objects.Current);
		Assert.False(objects.MoveNext());
		// An obstacle id missing from its table gives a null path.
		Assert.Null(RoadObjectHelper.GetResourcePath(RoadObjectHelper.RoadObject.OBSTACLE, 1200099));

		// The argument 2 is not the door's id: the id is the theme-door item id, and the name
		// comes from the item table.
		var door = new ThemeDoor(2);
		Assert.Equal(Item.THEME_DOOR, door.id);
		Assert.Equal("Theme Door", CsvUtil.FindItemName(door.id));
	}
}
