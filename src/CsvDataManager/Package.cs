/*
 * Loads the package table, where one package spans several rows. A row with column 0 filled starts
 * a new package and also carries its first content item. Following rows with column 0 empty add
 * more items to the latest package. The shared field index carries the column where item data
 * begins from the header read over to the item read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CsvDataManager {
	public class Package : SingletonWithoutMono<Package> {
		readonly List<DataPackage> packageList = new List<DataPackage>();
		/// <summary>
		/// After AddNewPackage reads six header columns starting at 1, this holds 7, so every later
		/// item row reads its id, amount and parameter from columns 7, 8 and 9.
		/// </summary>
		int index = 1;

		public Package() {
			CsvUtil.ParseCsvData("package", ParseARow);
		}

		private void ParseARow(CsvParser parser, CsvRow row, int categoryId) {
			DataPackage current = null;

			// package가 새로 시작하는 줄인지 확인한다.
			bool isNewEntry = (string.IsNullOrEmpty(row[0]) == false);
			if (isNewEntry) {
				current = AddNewPackage(row);
			}
			else {
				current = GetLastPackage();
			}

			// A continuation row that comes before any package has been started has nothing to
			// attach to and is dropped.
			if (current == null) {
				return;
			}

			AddItemToPackage(current, row);
		}

		private DataPackage AddNewPackage(CsvRow row) {
			// Reset on each new package so the header columns are always 1 to 6, whatever the
			// previous row left here.
			index = 1;

			int id = row.GetInt(index++);
			string koreanName = row.GetString(index++);
			string englishName = row.GetString(index++);
			string description = row.GetString(index++);
			string image = row.GetString(index++);
			int price = row.GetInt(index++);

			var datum = new DataPackage(id, koreanName, englishName, description, image, price);

			packageList.Add(datum);
			return datum;
		}

		private DataPackage GetLastPackage() {
			if (packageList == null || packageList.Count == 0) {
				return null;
			}

			// 항상 마지막을 가져오므로 여기는 인덱스로 접근하도록
			return packageList[packageList.Count - 1];
		}

		private void AddItemToPackage(DataPackage current, CsvRow itemRow) {
            // Copied so that reading the item columns leaves index at 7 for the next continuation
            // row.
            int column = index;

			int id = itemRow.GetInt(column++);
			int amount = itemRow.GetInt(column++);
			string param = itemRow.GetString(column++);
			// The single parameter string becomes the one element of AddContent's params array.
			current.AddContent(id, amount, param);
		}
		
        public DataPackage GetFirst() {
            if (packageList == null || packageList.Count == 0) {
                return null;
            }

            return packageList[0];
        }

        /// <summary>
        /// Returns the first package with the id, or null when there is none.
        /// </summary>
        public DataPackage Get(int id) {
            return CsvUtil.Find(packageList, package => package.id == id);
        }
	}
}
