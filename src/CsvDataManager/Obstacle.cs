/*
 * Loads the obstacle table when the singleton is built, storing a DataObstacle per row and
 * collecting each distinct prefab subfolder once, in first-seen order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CsvDataManager {
	public class Obstacle : SingletonWithoutMono<Obstacle> {
		public readonly List<DataObstacle> obstacleDatas = new List<DataObstacle>();
		public readonly List<string> obstacleSubcategories = new List<string>(0);
		
		public Obstacle() {
			CsvUtil.ParseCsvData( "obstacle", AddNewObstacle );
		}

        public void AddNewObstacle(CsvParser csvParser, CsvRow row, int categoryId)
        {
			int id = row.GetInt(1);
			string name = row.GetString(2);
			bool is_destructable = row.GetBool(3);
			// Column 4 is not read; power and speed drop come from columns 5 and 6.
			int power = row.GetInt(5);
			// This is a whole percentage; DataObstacle divides it by 100, so 25 becomes 0.25.
			int speed_drop_percentage = row.GetInt(6);
			string prefabPath = row.GetString(7);
			
			// Every obstacle is given a score of 1, whatever the file holds.
			int score = 1;

            DataObstacle data = new DataObstacle( id, prefabPath, name, score, power, is_destructable, speed_drop_percentage );
			obstacleDatas.Add(data);
			
			if (obstacleSubcategories.Contains(data.subfolder) == false) {
				obstacleSubcategories.Add(data.subfolder);
			}
		}
	}//Obstacle class
}//CSV data Manager
