/*
 * Loads the in-game item table when the singleton is built and stores a DataItem per row.
 * Alongside the items it keeps every distinct prefab subfolder, in the order each is first seen.
 * Lookups go by item id or by buff id, both through CsvUtil.Find.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CsvDataManager {
	public class Item : SingletonWithoutMono<Item> {
        /// <summary>
        /// These fixed item ids lie in the range that CsvUtil.IsDummyId treats as real ids, 1000000
        /// and above.
        /// </summary>
        public const int COIN = 1100000;
        public const int MAGNETIC = 1100002;
        public const int SHIELD = 1100007;
		public const int THEME_DOOR = 1100035;
		
		public readonly List<DataItem> itemDatas = new List<DataItem>();
		public readonly List<string> itemSubcategories = new List<string>(0);
		
		public Item() {
            CsvUtil.ParseCsvData( "ingame_item", AddNewItem );
		}
		
		public DataItem GetItem( int id ) {
            return CsvUtil.Find(itemDatas, (DataItem item) => {
				return item.id == id;
			});
		}

        public void AddNewItem(CsvParser csvParser, CsvRow row, int categoryId)
        {
			int id = row.GetInt(1);	
			string name = row.GetString(2);
			int buffId = row.GetInt(3);
			float buffDuration = row.GetFloat(4);
			int _score = row.GetInt(5);
			string description = row.GetString(6);
			string prefabPath = row.GetString(7);
			
			DataItem data = new DataItem( id, prefabPath, name, _score, buffId, buffDuration, description );
			itemDatas.Add(data);
			
			// The subfolder comes from the raw prefab path, so items under "Coins/Gold" and
			// "Coins/Silver" add "Coins" only once.
			if (itemSubcategories.Contains(data.subfolder) == false) {
				itemSubcategories.Add(data.subfolder);
			}
		}
		
		/// <summary>
		/// Returns the id of the first item that carries the buff. When no item does, Find returns
		/// null and reading .id throws NullReferenceException.
		/// </summary>
		public int GetBuffIdConvertItemID(int buffId)
		{
			return CsvUtil.Find(itemDatas, (DataItem item) => {
				return item.buffId == buffId;
			}).id;
		}
	}//Item class
}//CSV data Manager
