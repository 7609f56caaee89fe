/*
 * Shared helpers for the CSV data tables: linear search and field projection over lists or arrays,
 * small value parsers, and the loader that every table class calls from its constructor.
 * ParseCsvData picks the CSV source and walks it row by row. For each row it reads column 0 as a
 * category id and hands the row to a per-table callback, so each table only maps columns to its
 * own fields. FindItemName sends an id to whichever table its category names.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#region codes related to parsing csv
namespace CsvDataManager {
	public class CsvUtil {
		public static readonly string CIPHER_KEY = "TestKey123456789";
		
		public delegate bool Compare<T>( T data );
		
		/// <summary>
		/// Scans in order and returns the first element the predicate accepts; with no match, or an
		/// empty list, it returns default(T), which is null for the reference-typed data classes.
		/// </summary>
		public static T Find<T>( List<T> db, Compare<T> compareFunction ) {
			foreach( T t in db ) {
				if( compareFunction( t ) == true ) {
					return t;
				}
			}
			
			return default( T );
		}

        /// <summary>
        /// Array form of the same first-match search, with the same default(T) result when nothing
        /// matches.
        /// </summary>
        public static T Find<T>(T[] db, Compare<T> compareFunction)
        {
            foreach (T t in db)
            {
                if (compareFunction(t) == true)
                {
                    return t;
                }
            }

            return default(T);
        }
		
		public delegate R Extract<T,R>( T data );
		
		/// <summary>
		/// Builds an array with the same length and order as the input, one projected value per
		/// element; an empty list gives an empty array.
		/// </summary>
		public static R[] ExtractField<T,R>( List<T> db, Extract<T,R> extractFunction ) {
			R[] returnValue = new R[ db.Count ];
			for( int i = 0; i < db.Count; i++ ) {
				returnValue[ i ] = extractFunction( db[ i ] );
			}
			
			return returnValue;
		}
		
		public static R[] ExtractField<T,R>( T[] db, Extract<T,R> extractFunction ) {
			R[] returnValue = new R[ db.Length ];
			for( int i = 0; i < db.Length; i++ ) {
				returnValue[ i ] = extractFunction( db[ i ] );
			}
			
			return returnValue;
		}

        public static string ParseDescription(string subject, params int[] args)
        {
            // Needs at least three values, because format items {0} to {2} take the first three
            // and fewer than three makes args[2] throw IndexOutOfRangeException. With subject
            // "+{0} for {1}s" and 10, 5, 0 the result is "+10 for 5s".
            return string.Format(subject, args[ 0 ], args[ 1 ], args[ 2 ]);
        }

        public static bool IsDummyId(int id)
        {
            // Ids below 1000000 count as dummies, so 999999 is one and 1000000 is not.
            return id < 1000000;
        }

		/// <summary>
		/// Turns a slash-separated list into ints, so "3/5/7" gives {3, 5, 7}. Null or empty input
		/// gives an empty array, and a piece that is not an integer makes int.Parse throw
		/// FormatException.
		/// </summary>
		public static int[] ParseIds(string rawIds) {
			if (string.IsNullOrEmpty(rawIds)) {
				return new int[0];
			}
			
			string[] idArray = rawIds.Split('/');
			
			int[] unlockIds = new int[idArray.Length];
			for (int idIndex = 0;  idIndex < idArray.Length; idIndex++) {
				unlockIds[idIndex] = int.Parse(idArray[idIndex]);
			}
			return unlockIds;
		}
		
		public delegate void ParseCsvDetailData( CsvParser csvParser, CsvRow row, int categoryId );
		public static void ParseCsvData( string fileName, ParseCsvDetailData parseCsvDetailData ) {
            var managedResources = GenericSingleton<AssetBundleManager>.Instance;

            CsvParser csvParser;
            // When the "Csv" bundle exists, the table is read as a text asset named "Csv/" plus
            // the file name with a .txt extension. Otherwise the parser opens the file name
            // directly, with comma fields, double-quote quoting and newline rows.
            if (managedResources.IsAssetBundleExist("Csv")) {
                var textAsset = managedResources.GetAssetBundleData<TextAsset>("Csv/" + fileName, false, ".txt");
                if (textAsset == null) {
                    throw new NullReferenceException("cannot find csv : " + fileName);
                }
                csvParser = new CsvParser(textAsset);
            }
            else
                csvParser = new CsvParser(fileName,',','\"', '\n');

            // An exception raised while reading a row or inside the callback is logged, and the
            // load goes on with the next row.
            while (csvParser.HasNextRow()) {
                CsvRow row = csvParser.NextRow();
                try {
                    // Column 0 holds the category id for every table; callbacks receive it but
                    // read their own fields from column 1 on.
                    int categoryId = row.GetInt(0);

                    parseCsvDetailData(csvParser, row, categoryId);
                }
                catch (Exception e) {
                    Debug.LogException(e);
                }
            }
		}
		#endregion

		#region utility functions
		public static string FindItemName( int someCsvItemId ) {
			// Returns the name from the table that matches the id's category. It returns null when
			// the category is none of the three handled or that table has no such id.
			CSVType csvType = CategoryManager.GetCSVType(someCsvItemId);
			switch (csvType)
			{
				case CSVType.CHARACTER:
					var character = SingletonWithoutMono<Character>.Instance.GetCharacter(someCsvItemId);
					if (character != null) return character.name;
					break;
				case CSVType.CURRENCY:
					var currency = SingletonWithoutMono<Currency>.Instance.GetCurrency(someCsvItemId);
					if (currency != null) return currency.name;
					break;
				case CSVType.INGAME_ITEM:
					var item = SingletonWithoutMono<Item>.Instance.GetItem(someCsvItemId);
					if (item != null) return item.name;
					break;
			}

			return null;
		}
		#endregion
	}
}
