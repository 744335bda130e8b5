// Stand-in for the analytics service's component (on the "GAv3" object): each screen view and
// event it is sent is printed to standard output and kept in `hits` for tests to read.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public List<string> hits = new List<string>();

	public void LogScreen(string title)
	{
		Record("GA screen: " + title);
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Record("GA event: " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
	}

	void Record(string hit)
	{
		hits.Add(hit);
		Debug.Log(hit);
	}
}
