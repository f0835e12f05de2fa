// Stand-in for the MoPub ad plug-in: only its ad-loaded event exists; nothing in the game calls it, so nothing raises it.
using System;

public static class MoPubCrossManager
{
	public static event Action onAdLoadedEvent;
}
