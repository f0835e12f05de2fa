/*
 * Backs the promo buttons: opening more-apps walls, fetching a link from a web service and opening
 * it, and capturing a screenshot before showing a popup.
 */
using UnityEngine;
using System.Collections;

public class CrossPromoController : MonoBehaviour {

	public GuiPopupWindowScreenshot m_windowScreenshot;
	
	public void MoreApps() {

		Singleton<ChartboostController>.Instance.ShowMoreAppsWhenRequestUser();

		Singleton<FlurryController>.Instance.OpenAppWall();
	}

	private bool m_isWaitHotlink;
	/// <summary>
	/// The flag stops a second press from starting a parallel wait.
	/// </summary>
	public void OpenHotlink() {
		Flurry.LogEvent("Open HotLink", false);
		
		if (!m_isWaitHotlink) {
			StartCoroutine(WaitHotlink());
		}
	}

	/// <summary>
	/// Polls every 0.5 s and opens the response text as a URL once the request is done. It gives up
	/// on the poll where elapsed time first exceeds 6, which is 6.5 s. The flag is cleared on both
	/// paths.
	/// </summary>
	IEnumerator WaitHotlink() {
		m_isWaitHotlink = true;

		WWW link = new WWW("http://promo.example/geturl.php?id=kickthegangnam");
		float maxSecond = 6f;
		float waitPeriod = 0.5f;
		float waitSecond = 0f;
		while(true) {
			yield return new WaitForSeconds(waitPeriod);
			waitSecond += waitPeriod;

			if (link.isDone) {
				Application.OpenURL(link.text);
				break;
			} else if (waitSecond > maxSecond) {
				break;
			}
		}
		m_isWaitHotlink = false;
	}


	public void CaptureScreenshot() {
		Flurry.LogEvent("Capture Screenshot", false);
		
		Application.CaptureScreenshot("screenshot.png");
		
		// The popup opens half a second after the capture call, through Invoke by method name.
		m_windowScreenshot.Invoke("ShowWindow", 0.5f);
	}
}
