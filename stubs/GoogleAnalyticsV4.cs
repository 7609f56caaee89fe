// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): nothing is sent; the tracker keeps
// the events it is given, one "category,action,label,value" line each.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public List<string> loggedEvents = new List<string>();

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		loggedEvents.Add(eventCategory + "," + eventAction + "," + eventLabel + "," + value);
	}
}
