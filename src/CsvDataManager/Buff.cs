/*
 * Loads buff definitions from the "buff" CSV in the singleton's constructor and looks them up by
 * id. Each row's columns 1 to 8 become one DataBuff. The constructor takes value before type,
 * unlike the column order.
 */
using System;
using System.Collections.Generic;
using CsvDataManager;

namespace CsvDataManager
{
    public class Buff : SingletonWithoutMono<Buff>
    {
        public readonly List<DataBuff> buffDatas = new List<DataBuff>();

        public Buff()
        {
            CsvUtil.ParseCsvData("buff", AddNewBuff);
        }

        /// <summary>
        /// Throws instead of returning null for an unknown id, so callers always get a real buff
        /// back.
        /// </summary>
        public DataBuff GetBuff(int id)
        {
            DataBuff buff = CsvUtil.Find(buffDatas, data => data.id == id);

            if (null == buff)
            {
                throw new NullReferenceException("unknown buff type. (ID : " + id + ")");
            }

            return buff;
        }

        public void AddNewBuff(CsvParser csvParser, CsvRow row, int categoryId)
        {
            int id = row.GetInt(1);
            string type = row.GetString(2);
            int value = row.GetInt(3);
            int cost = row.GetInt(4);
            int minLevel = row.GetInt(5);
            int maxLevel = row.GetInt(6);
            string name = row.GetString(7);
            string description = row.GetString(8);

            DataBuff buffData = new DataBuff(id, value, type, cost, minLevel, maxLevel, name, description);

            buffDatas.Add(buffData);
        }
    }
}
