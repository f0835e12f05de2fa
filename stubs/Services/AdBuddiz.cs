// Stand-in for the AdBuddiz ad plug-in: only its events exist; nothing in the game calls it, so nothing raises them.
using System;

public static class AdBuddizManager
{
	public static event Action<string> didFailToShowAd;
	public static event Action didCacheAd, didShowAd, didHideAd;
}
