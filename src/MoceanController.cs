/*
 * Switches banner anchor objects on and off. The hide anchor follows the ads switch once the
 * briefing is done, the store anchor follows store open and close, and the ragdoll anchor follows
 * the current mini-game.
 */
using UnityEngine;

public class MoceanController : Singleton<MoceanController> {
	
	public Camera uiCamera;
	public GameObject m_bannerAnchorShowedStore;
	public GameObject m_bannerAnchorClosedStore;
	public GameObject m_bannerAnchorRagdollGame;
	public GameObject m_bannerAnchorHide;
	
	private bool m_isEnabled = true;
	
	
	public bool IsEnabled {
		set {
			m_isEnabled = value;
			// Before the briefing has happened, the new value is only stored, and
			// OnBriefingCompleted applies it later.
			if(Singleton<BriefingController>.Instance.wasBriefing){
				m_bannerAnchorHide.SetActive(!m_isEnabled);
			}
		}
	}

	void Awake(){
		
		Singleton<BriefingController>.Instance.OnBriefingCompleted += OnBriefingCompleted;
		MoPubCrossManager.onAdLoadedEvent += OnAdLoadedEvent;
		EventManager.OnChangedMiniGame += OnChangedMiniGame;
		
		// Until the briefing completes, the hide anchor stays active whatever IsEnabled holds.
		m_bannerAnchorHide.SetActive(true);
		
	}
	
	public void ShowWhenOpenStore(){
		m_bannerAnchorShowedStore.SetActive(true);
	}
	
	public void ShowWhenCloseStore(){
		m_bannerAnchorShowedStore.SetActive(false);
	}
	
	void OnBriefingCompleted (){
		m_bannerAnchorHide.SetActive(!m_isEnabled);
	}
	
	void OnAdLoadedEvent (){}
	
	void OnChangedMiniGame(string gameName){
		// An empty name turns the ragdoll anchor off and "ragdoll" turns it on; any other name
		// leaves it unchanged.
		switch (gameName){
			case "":
				m_bannerAnchorRagdollGame.SetActive(false);
				break;
			
			case "ragdoll":
				m_bannerAnchorRagdollGame.SetActive(true);
				break;
		}
	}
}
