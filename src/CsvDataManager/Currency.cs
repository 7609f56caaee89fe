/*
 * Loads the currency table once, when the singleton is built, and keeps one DataCurrency per row,
 * with id, name and texture path taken from columns 1 to 3.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CsvDataManager {
	public class Currency : SingletonWithoutMono<Currency> {
		readonly List<DataCurrency> currencyList = new List<DataCurrency>();
		public Currency() {
            CsvUtil.ParseCsvData("currency", AddNewMoney);
        }

        public void AddNewMoney(CsvParser csvParser, CsvRow row, int categoryId)
        {
			int id = row.GetInt(1);
			string name = row.GetString(2);
			string uiTexture = row.GetString(3);
			
			DataCurrency dataMoney = new DataCurrency(id, name, uiTexture);
			currencyList.Add(dataMoney);
		}
		
		public DataCurrency GetCurrency( int id ) {
			// First-match scan, so with a duplicate id the earlier row wins; an unknown id gives
			// null.
			return CsvUtil.Find(currencyList, ( DataCurrency data ) => {
				return data.id == id;
			});
		}
		
		public List<DataCurrency> GetAllCurrency() {
			// Hands out the stored list itself, so a caller that changes it also changes what
			// GetCurrency finds.
			return currencyList;
		}
	}
}
