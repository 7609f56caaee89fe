/*
 * Reads every row of the "character" CSV into one list, then sorts each character whose id is
 * below the special range into either the default list or the pool of ids for random picks. Rows
 * that are not LOCKED go to the default list; LOCKED ones go to the random pool. The getters hand
 * back these same list objects, so changes a caller makes show up for every later caller.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CsvDataManager
{
	public class Character : SingletonWithoutMono<Character>
	{
		public const int RANDOM_CHARACTER_ID = 2099999;

		public const int COMING_SOON_ID = 2099998;

		public const int ADVERTISEMENT_ID = 2099997;

		public const int FACEBOOK_CHARACTER = 2000400;

		public const int RATE_US_BASIS = 2000001;

		private readonly List<DataCharacter> defaultList;

		private readonly List<DataCharacter> characterList = new List<DataCharacter>();

		private readonly List<int> randomCandidate = new List<int>();

		public static int DEFAULT_CHARACTER_ID
		{
			get
			{
				// The first entry of the default list is the default character; 2000000 is
				// returned when that list is missing or empty.
				List<DataCharacter> list = SingletonWithoutMono<Character>.Instance.defaultList;
				if (list == null || list.Count == 0)
				{
					return 2000000;
				}
				return list[0].id;
			}
		}

		/// <summary>
		/// Ids of 2099900 and up are special entries. This covers the random, coming-soon and
		/// advertisement ids, which are kept in characterList but put in neither derived list.
		/// </summary>
		private static bool IsSpecialCharacterId(int id)
		{
			return id >= 2099900;
		}

		public Character()
		{
			CsvUtil.ParseCsvData("character", AddNewCharacter);
			defaultList = new List<DataCharacter>();
			// This loop reads characterList, so it sees only the rows AddNewCharacter added before
			// ParseCsvData returned.
			foreach (DataCharacter character in characterList)
			{
				if (IsSpecialCharacterId(character.id))
				{
					continue;
				}
				if (character.defaultStatus != DataCharacter.Status.LOCKED)
				{
					defaultList.Add(character);
				}
				else
				{
					randomCandidate.Add(character.id);
				}
			}
		}

		/// <summary>
		/// Column is pre-incremented from 0, so the seven base fields come from columns 1 to 7 and
		/// baseColumn becomes 7.
		/// </summary>
		public void AddNewCharacter(CsvParser csvParser, CsvRow row, int categoryId)
		{
			int column = 0;
			int id = row.GetInt(++column);
			string name = row.GetString(++column);
			string description = row.GetString(++column);
			int firstValue = row.GetInt(++column);
			int secondValue = row.GetInt(++column);
			string firstResource = row.GetString(++column);
			string secondResource = row.GetString(++column);
			int enchantCount = 1;
			int baseColumn = column;
			DataCharacterEnchant[] enchants = new DataCharacterEnchant[enchantCount];
			CsvRow enchantRow = row;
			// enchantCount is 1, so only i = 0 runs and reads columns 8 to 11 of the same row; any
			// later enchant would come from the rows after it.
			for (int i = 0; i < enchantCount; i++)
			{
				if (i > 0)
				{
					enchantRow = csvParser.NextRow();
				}
				column = 0;
				int enchantId = enchantRow.GetInt(baseColumn + ++column);
				string enchantName = enchantRow.GetString(baseColumn + ++column);
				string enchantDescription = enchantRow.GetString(baseColumn + ++column);
				int enchantValue = enchantRow.GetInt(baseColumn + ++column);
				enchants[i] = new DataCharacterEnchant(0, enchantId, enchantName, enchantDescription, enchantValue);
			}
			DataCharacter character = new DataCharacter(id, name, description, firstValue, secondValue, firstResource, secondResource, enchantCount, enchants);
			characterList.Add(character);
		}

		public DataCharacter GetCharacter(int id)
		{
			return CsvUtil.Find(characterList, (DataCharacter data) => data.id == id);
		}

		public List<DataCharacter> GetCharacterList()
		{
			return characterList;
		}

		public List<DataCharacter> GetDefaultCharacterList()
		{
			return defaultList;
		}

		public static bool IsRandomCharacter(DataCharacter subject)
		{
			return subject.id == RANDOM_CHARACTER_ID;
		}

		/// <summary>
		/// Random.Range with ints excludes its upper bound, so the index falls in 0..Count-1; with
		/// no locked characters, indexing the empty list throws.
		/// </summary>
		public int GetRandomCharacterId()
		{
			int index = UnityEngine.Random.Range(0, randomCandidate.Count);
			return randomCandidate[index];
		}
	}
}
