// Stand-in for the Tapjoy offer-wall plug-in: records and prints calls and holds a points balance that only the host adds to.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum TapjoyViewType { OFFERWALL, FULLSCREEN_AD, DAILY_REWARD_AD, VIDEO_AD }

public interface ITapjoyEvent
{
	void ContentIsReady(TapjoyEvent tapjoyEvent, int status);
}

public class TapjoyEvent
{
	public void Show() { TapjoyPlugin.Log("TapjoyEvent Show"); }
}

public class TapjoyEventRequest
{
	public int type;
	public string identifier;
	public int quantity;

	public void EventRequestCompleted() { TapjoyPlugin.Log("EventRequestCompleted " + type + " " + identifier + " " + quantity); }
}

public static class TapjoyPlugin
{
	public static event Action connectCallSucceeded, connectCallFailed, getTapPointsFailed, spendTapPointsFailed,
		awardTapPointsSucceeded, awardTapPointsFailed, getFullScreenAdSucceeded, getFullScreenAdFailed,
		getDisplayAdSucceeded, getDisplayAdFailed, videoAdStarted, videoAdFailed, videoAdCompleted, showOffersFailed;
	public static event Action<int> getTapPointsSucceeded, spendTapPointsSucceeded, tapPointsEarned;
	public static event Action<TapjoyViewType> viewOpened, viewClosed;

	public static List<string> Calls = new List<string>();
	public static int TapPoints;
	public static TapjoyViewType? OpenView;
	public static string AppId, SecretKey;
	public static Dictionary<string, object> ConnectFlags;

	internal static void Log(string s) { Calls.Add(s); Debug.Log("[Tapjoy] " + s); }

	public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags)
	{
		AppId = appId; SecretKey = secretKey;
		ConnectFlags = flags == null ? new Dictionary<string, object>() : new Dictionary<string, object>(flags);
		var text = "RequestTapjoyConnect " + appId;
		foreach (var f in ConnectFlags) text += " " + f.Key + "=" + f.Value;
		Log(text);
	}

	/// <summary>
	/// The balance event fires before this returns, whereas the plug-in reports it later from its
	/// server, so handlers here run inside the caller's call.
	/// </summary>
	public static void GetTapPoints() { Log("GetTapPoints -> " + TapPoints); getTapPointsSucceeded?.Invoke(TapPoints); }

	public static int QueryTapPoints() { return TapPoints; }

	public static void ShowOffers() { OpenView = TapjoyViewType.OFFERWALL; Log("ShowOffers"); viewOpened?.Invoke(TapjoyViewType.OFFERWALL); }

	public static void ShowFullScreenAd() { Log("ShowFullScreenAd"); }

	public static void ShowDisplayAd() { Log("ShowDisplayAd"); }

	public static void EarnTapPoints(int points) { TapPoints += points; Log("earned " + points + ", balance " + TapPoints); tapPointsEarned?.Invoke(points); }

	public static void CloseView()
	{
		if (OpenView == null) { Log("CloseView (no view open)"); return; }
		var view = OpenView.Value;
		OpenView = null;
		Log("CloseView " + view);
		viewClosed?.Invoke(view);
	}
}
