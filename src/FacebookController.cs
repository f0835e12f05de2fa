/*
 * Start reads app name, bundle id and icon link from the briefing settings and subscribes logging
 * handlers to session events before initialising the plugin. Sharing opens a stream-publish dialog
 * whose link is a store page built from the bundle id, with the app name in the title and caption.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;

public class FacebookController : Singleton<FacebookController> {

	public string m_appName;
	public string m_bundleId;
	public string m_icoUrl;


	private string[] m_permissions;
	
	
	void Start () {
		// Replaces any values set in the inspector with those from the briefing settings.
		m_appName = Singleton<BriefingController>.Instance.m_settings["productName"]; 
		m_bundleId = Singleton<BriefingController>.Instance.m_settings["identifier"];
		m_icoUrl = Singleton<BriefingController>.Instance.m_settings["link_to_ico"];

		// Listen to the session events
		FacebookManager.sessionOpenedEvent += sessionOpenedEvent;
		FacebookManager.loginFailedEvent += loginFailedEvent;
		FacebookManager.reauthorizationSucceededEvent += reauthorizationSucceededEvent;
		FacebookManager.reauthorizationFailedEvent += reauthorizationFailedEvent;


		FacebookCombo.init();
	}
	

	/// <summary>
	/// Logs the error when one is given, otherwise dumps the result object.
	/// </summary>
	private void completionHandler( string error, object result ) {
		Debug.Log("[FacebookController] completionHandler");
		if( error != null ) {
			Debug.LogError( error );
		} else {
			Prime31.Utils.logObject( result );
		}
	}
	
	
	#region Facebook

	// Fires when the session is opened
	void sessionOpenedEvent() {
		Debug.Log("[FacebookController] sessionOpenedEvent");
	}


	void loginFailedEvent( P31Error error ) {
		Debug.Log("[FacebookController] loginFailedEvent: " + error.message);
	}


	void reauthorizationFailedEvent(Prime31.P31Error error) {
		Debug.Log("[FacebookController] reauthorizationFailedEvent");
	}


	void reauthorizationSucceededEvent() {
		Debug.Log("[FacebookController] reauthorizationSucceededEvent");
	}
	#endregion

	/// <summary>
	/// Logs the analytics event before opening the dialog. The caption embeds m_appName, and the
	/// link appends m_bundleId to the store URL.
	/// </summary>
	void Sharing() {

		Debug.Log("[FacebookController] Sharing: " + FacebookCombo.isSessionValid());

		Flurry.LogEvent("Share On Facebook", false);

		var parameters = new Dictionary<string, string>();
		parameters.Add("link", "https://play.google.com/store/apps/details?id=" + m_bundleId);
		parameters.Add("name", m_appName);
		parameters.Add("picture", m_icoUrl);
		parameters.Add("caption", "Have you ever dreamed to " + m_appName + "? Try it now! Make him suffer!");
		FacebookCombo.showDialog("stream.publish", parameters);
	}
	
	
	/// <summary>
	/// Logs session validity, then posts the same link dialog as Sharing.
	/// </summary>
	void PostImage() {
		
		Debug.Log("[FacebookController] PostImage: " + FacebookCombo.isSessionValid());
		
		Sharing();
	}



}
