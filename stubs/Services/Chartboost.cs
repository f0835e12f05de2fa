// Stand-in for the Chartboost ad plug-in: records and prints more-apps requests; shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ChartboostManager
{
	public static event Action onInitCompleteEvent;

	public static void AnnounceInitComplete() { Debug.Log("[Chartboost] init complete"); onInitCompleteEvent?.Invoke(); }
}

public static class Chartboost
{
	public static List<string> Calls = new List<string>();
	public static bool MoreAppsCached;

	static void Log(string s) { Calls.Add(s); Debug.Log("[Chartboost] " + s); }

	public static void CacheMoreApps() { MoreAppsCached = true; Log("CacheMoreApps"); }

	public static void ShowMoreApps()
	{
		Log(MoreAppsCached ? "ShowMoreApps" : "ShowMoreApps (nothing cached)");
		MoreAppsCached = false;
	}
}
