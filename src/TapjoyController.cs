/*
 * Connects to Tapjoy using credentials from the BriefingController settings, requests the point
 * balance and reacts to the plugin's callbacks. Awake subscribes every handler and OnDisable
 * removes the same set. Because Start runs after Awake, all handlers are registered before the
 * connect and balance requests go out. Earned points go into MoneyBar, and display ads are shown
 * only while no Tapjoy view is open. Closing a view requests the balance again.
 */
using System.Collections.Generic;
using UnityEngine;

public class TapjoyController : Singleton<TapjoyController>, ITapjoyEvent
{
	public string m_appId;
	public string m_secretKey;
	
	/// <summary>
	/// HandleViewOpened sets this flag and HandleViewClosed clears it; HandleGetDisplayAdSucceeded
	/// reads it.
	/// </summary>
	private bool viewIsShowing;
	/// <summary>
	/// Platform-specific keys for the same logging option, used when Start builds the connect
	/// flags.
	/// </summary>
	private static string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	private static string ENABLE_LOGGING_ANDROID = "enable_logging";
	
	
	private int m_pointsEarned;
	
	void ITapjoyEvent.ContentIsReady(TapjoyEvent tapjoyEvent, int status)
	{
	}
	
	
	void Start(){
		// These reads overwrite any values set for m_appId and m_secretKey in the inspector.
		m_appId = Singleton<BriefingController>.Instance.m_settings["TAPJOY_APPID"];
		m_secretKey = Singleton<BriefingController>.Instance.m_settings["TAPJOY_SECRETKEY"];
		if(Application.platform == RuntimePlatform.Android) // Do this if statement in Android only in order to not break iOS version of Tapjoy
		{
			AndroidJNI.AttachCurrentThread();
		}
        // Prepare optional connection flags dictionary.
		Dictionary<string, object> flags = new Dictionary<string, object>();
		// Set logging for Android
		if (Application.platform == RuntimePlatform.Android) // Do this if statement in Android only
		{
			flags.Add(ENABLE_LOGGING_ANDROID, true);
			// A connection is requested only on Android and iPhone; other platforms skip
			// connecting.
			TapjoyPlugin.RequestTapjoyConnect(m_appId, m_secretKey, flags);
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Set logging for iOS
			flags.Add(ENABLE_LOGGING_IOS, true);
			flags.Add("TJC_OPTION_COLLECT_MAC_ADDRESS", "1");
			TapjoyPlugin.RequestTapjoyConnect(m_appId, m_secretKey, flags);
		}
		// The balance request runs on every platform, whether or not a connection was requested.
		// Its result arrives through HandleGetTapPointsSucceeded or HandleGetTapPointsFailed.
		TapjoyPlugin.GetTapPoints();
	}

	
	/// <summary>
	/// Each += below has a matching -= in OnDisable, so keep the two lists paired when adding a
	/// callback.
	/// </summary>
	void Awake(){
		// Reads 0 when the key has never been saved.
		m_pointsEarned = PlayerPrefs.GetInt("pointsEarned", 0);
		Debug.Log("C#: Awaking and adding Tapjoy Events");
        // Add our Tapjoy event delegates
        TapjoyPlugin.connectCallSucceeded += HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed += HandleTapjoyConnectFailed;
        TapjoyPlugin.getTapPointsSucceeded += HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += HandleGetTapPointsFailed;
        TapjoyPlugin.spendTapPointsSucceeded += HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed += HandleSpendTapPointsFailed;
        TapjoyPlugin.awardTapPointsSucceeded += HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed += HandleAwardTapPointsFailed;
        TapjoyPlugin.tapPointsEarned += HandleTapPointsEarned;
        TapjoyPlugin.getFullScreenAdSucceeded += HandleGetFullScreenAdSucceeded;
        TapjoyPlugin.getFullScreenAdFailed += HandleGetFullScreenAdFailed;
        TapjoyPlugin.getDisplayAdSucceeded += HandleGetDisplayAdSucceeded;
        TapjoyPlugin.getDisplayAdFailed += HandleGetDisplayAdFailed;
        TapjoyPlugin.videoAdStarted += HandleVideoAdStarted;
        TapjoyPlugin.videoAdFailed += HandleVideoAdFailed;
        TapjoyPlugin.videoAdCompleted += HandleVideoAdCompleted;
        TapjoyPlugin.viewOpened += HandleViewOpened;
        TapjoyPlugin.viewClosed += HandleViewClosed;
		TapjoyPlugin.showOffersFailed += HandleShowOffersFailed;

	}
	
	/// <summary>
	/// Detaches the same handlers, so the static plugin events stop calling this object once it is
	/// disabled or destroyed.
	/// </summary>
	void OnDisable()
	{
		Debug.Log("C#: Disabling and removing Tapjoy Events");
		//Remove our tapjoy Events
        TapjoyPlugin.connectCallSucceeded -= HandleTapjoyConnectSuccess;
        TapjoyPlugin.connectCallFailed -= HandleTapjoyConnectFailed;
        TapjoyPlugin.getTapPointsSucceeded -= HandleGetTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed -= HandleGetTapPointsFailed;
        TapjoyPlugin.spendTapPointsSucceeded -= HandleSpendTapPointsSucceeded;
        TapjoyPlugin.spendTapPointsFailed -= HandleSpendTapPointsFailed;
        TapjoyPlugin.awardTapPointsSucceeded -= HandleAwardTapPointsSucceeded;
        TapjoyPlugin.awardTapPointsFailed -= HandleAwardTapPointsFailed;
        TapjoyPlugin.tapPointsEarned -= HandleTapPointsEarned;
        TapjoyPlugin.getFullScreenAdSucceeded -= HandleGetFullScreenAdSucceeded;
        TapjoyPlugin.getFullScreenAdFailed -= HandleGetFullScreenAdFailed;
        TapjoyPlugin.getDisplayAdSucceeded -= HandleGetDisplayAdSucceeded;
        TapjoyPlugin.getDisplayAdFailed -= HandleGetDisplayAdFailed;
        TapjoyPlugin.videoAdStarted -= HandleVideoAdStarted;
        TapjoyPlugin.videoAdFailed -= HandleVideoAdFailed;
        TapjoyPlugin.videoAdCompleted -= HandleVideoAdCompleted;
        TapjoyPlugin.viewOpened -= HandleViewOpened;
        TapjoyPlugin.viewClosed -= HandleViewClosed;
		TapjoyPlugin.showOffersFailed -= HandleShowOffersFailed;
	}
	
	public void ShowOfferWall(){
		TapjoyPlugin.ShowOffers();
	}
	
	#region ITapjoyEvent implementation
	
	/// <summary>
	/// Content is shown only when the event reports it as available; otherwise the success is just
	/// logged.
	/// </summary>
	public void SendEventSucceeded (TapjoyEvent tapjoyEvent, bool contentIsAvailable)
	{
		if (contentIsAvailable) {
			tapjoyEvent.Show();
		}
		Debug.Log("C#: SendEventSucceeded");
	}
	 
	
	public void SendEventFailed (TapjoyEvent tapjoyEvent, string error)
	{
		Debug.Log("C#: SendEventFailed");
	}
	 
	
	public void ContentDidAppear (TapjoyEvent tapjoyEvent)
	{
		Debug.Log("C#: ContentDidAppear");
	}
	
	
	public void ContentDidDisappear (TapjoyEvent tapjoyEvent)
	{
		Debug.Log("C#: ContentDidDisappear");
	}
	
	
	/// <summary>
	/// Completes every action request right after logging its type, identifier and quantity,
	/// without acting on it.
	/// </summary>
	public void DidRequestAction (TapjoyEvent tapjoyEvent, TapjoyEventRequest request)
	{
		Debug.Log("C#: DidRequestAction type:" + request.type + ", identifier:" + request.identifier + ", quantity:" + request.quantity);
		request.EventRequestCompleted();
	}
	#endregion
	
	#region Tapjoy connect/Currency delegates
    public void HandleTapjoyConnectSuccess()
    {
        Debug.Log("C#: HandleTapjoyConnectSuccess");
    }
 
    public void HandleTapjoyConnectFailed()
    {
        Debug.Log("C#: HandleTapjoyConnectFailed");
    }
 
    private void HandleGetTapPointsSucceeded(int points)
    {
        Debug.Log("C#: HandleGetTapPointsSucceeded: " + points);
    }
 
    public void HandleGetTapPointsFailed()
    {
        Debug.Log("C#: HandleGetTapPointsFailed");
    }
 
    public void HandleSpendTapPointsSucceeded(int points)
    {
        Debug.Log("C#: HandleSpendTapPointsSucceeded: " + points);
    }
 
    public void HandleSpendTapPointsFailed()
    {
        Debug.Log("C#: HandleSpendTapPointsFailed");
    }
 
    public void HandleAwardTapPointsSucceeded()
    {
        // This callback receives no amount, so the logged balance comes from QueryTapPoints.
        Debug.Log("C#: HandleAwardTapPointsSucceeded " + TapjoyPlugin.QueryTapPoints());
    }
 
    public void HandleAwardTapPointsFailed()
    {
        Debug.Log("C#: HandleAwardTapPointsFailed");
    }
 
    /// <summary>
    /// Earned points are credited straight to MoneyBar; no other method in this class changes the
    /// player's money.
    /// </summary>
    public void HandleTapPointsEarned(int points)
    {
        Debug.Log("C#: CurrencyEarned: " + points);
		Singleton<MoneyBar>.Instance.AddMoneyWithoutCheck(points);
    }
	#endregion
	
	#region DisplayAd delegates
	public void HandleGetFullScreenAdSucceeded()
    {
        Debug.Log("C#: HandleGetFullScreenAdSucceeded");
		// A full-screen ad is shown as soon as it has loaded.
		TapjoyPlugin.ShowFullScreenAd();
    }
 
    public void HandleGetFullScreenAdFailed()
    {
        Debug.Log("C#: HandleGetFullScreenAdFailed");
		
    }
 
    public void HandleGetDisplayAdSucceeded()
    {
        Debug.Log("C#: HandleGetDisplayAdSucceeded");
		// The ad is skipped while a Tapjoy view is open, so it never appears over that view, and
		// nothing here retries it later.
		if(!viewIsShowing)
		{
			TapjoyPlugin.ShowDisplayAd();
		}
    }
 
    public void HandleGetDisplayAdFailed()
    {
        Debug.Log("C#: HandleGetDisplayAdFailed");
    }
	#endregion
	
	#region videoAd delegates
	public void HandleVideoAdStarted()
	{
		Debug.Log("C#: HandleVideoAdStarted");
	}
	
	public void HandleVideoAdFailed()
	{
		Debug.Log("C#: HandleVideoAdFailed");
	}
	
	public void HandleVideoAdCompleted()
	{
		Debug.Log("C#: HandleVideoAdCompleted");
	}
	#endregion
	
	#region view delegates
	public void HandleViewOpened(TapjoyViewType viewType)
	{
		Debug.Log("C#: HandleViewOpened");
		viewIsShowing = true;
	}
	
	public void HandleViewClosed(TapjoyViewType viewType)
	{
		Debug.Log("C#: HandleViewClosed");
		viewIsShowing = false;
		// Requests the balance again after any view closes, so points earned inside that view
		// reach the handlers.
		TapjoyPlugin.GetTapPoints();
	}
	
	public void HandleShowOffersFailed()
	{
		Debug.Log("C#: HandleShowOffersFailed");
	}
	#endregion
}
