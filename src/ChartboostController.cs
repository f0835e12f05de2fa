/*
 * Connects a global ad switch to the Velvovex.AdServer interstitial flags and registers AdBuddiz
 * and Chartboost callbacks. Once Chartboost finishes initialising, it caches the more-apps screen.
 */
using UnityEngine;

public class ChartboostController : Singleton<ChartboostController>{

	/// <summary>
	/// The setter keeps all three periodic interstitial flags equal to this value, so one
	/// assignment turns them all on or off.
	/// </summary>
	public bool IsEnabled {
		get {
			return m_isEnabled;
		}
		set {
			m_isEnabled = value;
			Velvovex.AdServer.EnableShowPeriodicInterstitial = m_isEnabled;
			Velvovex.AdServer.EnableShowTapPeriodicInterstitial = m_isEnabled;
			Velvovex.AdServer.EnableShowTimePeriodicInterstitial = m_isEnabled;
		}
	}

	[HideInInspector]
	public bool isShowenWhenQuit;
	
	private bool m_isEnabled;
	private bool m_isShowDelay;
	private int m_tapCount;
	private float showTime;
	private bool m_isShowedAdBuddiz;
	private bool m_isShowedAdBuddizWhenStart;
	
	private UICamera m_uiCamera;
	
	
	
	void Start () {
		AdBuddizManager.didFailToShowAd += DidAdBuddizFailToShowAd;
		AdBuddizManager.didCacheAd += DidCacheAd;
		AdBuddizManager.didShowAd += DidAdBuddizShowAd;
		AdBuddizManager.didHideAd += DidAdBuddizHideAd;
		
		ChartboostManager.onInitCompleteEvent += OnInitChartboostCompleteEvent;
	}
	
	void DidAdBuddizFailToShowAd (string AdBuddizError)
	{
	}
	
	void DidCacheAd (){}
	
	void DidAdBuddizShowAd (){}
	
	void DidAdBuddizHideAd (){}
	
	void OnInitChartboostCompleteEvent (){
		Chartboost.CacheMoreApps();
	}
	
	/// <summary>
	/// Returns true only when ads are enabled and OnCloseInterstitial reports true. When ads are
	/// enabled but that check fails, it requests the "end" interstitial and returns false. When ads
	/// are disabled, it does nothing and returns false.
	/// </summary>
	public bool UpdateQuit(){
		if (m_isEnabled){
			if (Velvovex.AdServer.OnCloseInterstitial()){
				return true;
			}else{
				Velvovex.AdServer.ShowInterstitial("end");
			}
		}
		return false;
	}
	
	public void ShowMoreAppsWhenRequestUser(){
		Chartboost.CacheMoreApps();
		Chartboost.ShowMoreApps();
	}
}
