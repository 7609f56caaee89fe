/*
 * Builds the achievement list from the "achievements" CSV when the singleton is created. Each row
 * adds one entry from its id, max level and name in columns 1 to 3; the category id is not used.
 */
using System.Collections.Generic;
using CsvDataManager;

namespace CsvDataManager
{
    public class Achievements : SingletonWithoutMono<Achievements>
    {
        public readonly List<DataAchievement> achievementsList = new List<DataAchievement>();

        public Achievements()
        {
            CsvUtil.ParseCsvData("achievements", AddNewAchievements);
        }

        public void AddNewAchievements(CsvParser csvParser, CsvRow row, int categoryId)
        {
            int id = row.GetInt(1);
            int maxLevel = row.GetInt(2);
            string name = row.GetString(3);

            DataAchievement achievements = new DataAchievement(id, maxLevel, name);

            achievementsList.Add(achievements);
        }
    }
}
