// Stand-in for the Velvovex AdServer plug-in (interstitials, hotlinks): records and prints calls; loads and shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Velvovex
{
	public static class AdServer
	{
		public static bool EnableShowPeriodicInterstitial, EnableShowTapPeriodicInterstitial, EnableShowTimePeriodicInterstitial;
		public static List<string> Calls = new List<string>();
		public static List<(string Url, Texture2D Icon)> Hotlinks = new List<(string, Texture2D)>();
		public static string OpenInterstitial;

		static void Log(string s) { Calls.Add(s); Debug.Log("[AdServer] " + s); }

		public static void AddHotlink(string url, Texture2D icon) { Hotlinks.Add((url, icon)); Log("hotlink " + (Hotlinks.Count - 1) + " announced: " + url); }

		public static int getCountAvailableHotlinks() { return Hotlinks.Count; }

		public static void GetHotLinkIcon(int index, Action<Texture2D> callback)
		{
			if (index < 0 || index >= Hotlinks.Count) { Log("GetHotLinkIcon " + index + " (no such hotlink)"); return; }
			callback(Hotlinks[index].Icon);
		}

		public static void ExecuteHotLink(int index)
		{
			if (index < 0 || index >= Hotlinks.Count) { Log("ExecuteHotLink " + index + " (no such hotlink)"); return; }
			Log("ExecuteHotLink " + index + " " + Hotlinks[index].Url);
			Application.OpenURL(Hotlinks[index].Url);
		}

		public static void ShowInterstitial(string name) { OpenInterstitial = name; Log("ShowInterstitial " + name); }

		public static bool OnCloseInterstitial()
		{
			if (OpenInterstitial == null) { Log("OnCloseInterstitial (none open)"); return false; }
			Log("OnCloseInterstitial closed " + OpenInterstitial);
			OpenInterstitial = null;
			return true;
		}
	}

	public static class AdServerCustomManager
	{
		public static event Action OnLoadedActualPropertiesFromServer;

		public static void AnnouncePropertiesLoaded()
		{
			Debug.Log("[AdServer] properties loaded from server");
			OnLoadedActualPropertiesFromServer?.Invoke();
		}
	}
}
