/*
 * Loads the event table when the singleton is built and keeps one DataEvent per row in file order,
 * reading id, name, description, link, image and banner image from columns 1 to 6. Events are
 * exposed only as the stored list, with no lookup by id.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CsvDataManager {
	public class Event : SingletonWithoutMono<Event> {
		readonly List<DataEvent> eventList = new List<DataEvent>();
		public Event() {
            CsvUtil.ParseCsvData("event", AddNewEvent);
        }

        public void AddNewEvent(CsvParser csvParser, CsvRow row, int categoryId)
        {
			int id = row.GetInt(1);
			string name = row.GetString(2);
			string description = row.GetString(3);
			string link = row.GetString(4);
			string image = row.GetString(5);
			string bannerImage = row.GetString(6);
			
			eventList.Add( new DataEvent(id, name, description, link, image, bannerImage ) );
		}
		
		/// <summary>
		/// Returns the stored list itself rather than a copy.
		/// </summary>
		public List<DataEvent> GetEventsList() {
			return eventList;
		}
	}
}
