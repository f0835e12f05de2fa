/*
 * Shows and hides the record, stop and share buttons in response to Everyplay recording events,
 * and forwards button presses to Everyplay. All three buttons start hidden; ReadyForRecording then
 * shows record or stop, and the two recording callbacks keep the buttons in step. After each
 * stopped recording, it attaches a title and description built from the briefing's product name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EveryplayManager : MonoBehaviour {
	
	public GameObject RecordButton;
	public GameObject StopButton;
	public GameObject ShareButon;
	
	/// <summary>
	/// Stays true until the first recording stops, which keeps the share button hidden while there
	/// is nothing to play back.
	/// </summary>
	private bool _isFirstRecord;
	
	public void Awake()
    {
		_isFirstRecord = true;
		DisableAll();
		// These are static events, so the handlers are removed again in OnDestroy.
		Everyplay.ReadyForRecording += ReadyForRecording;
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
	}

	private void DisableAll()
	{
		RecordButton.SetActive(false);
		StopButton.SetActive(false);
		ShareButon.SetActive (false);
	}
	
    private void OnDestroy()
    {
		// Unsubscribing keeps the static Everyplay events from calling into this destroyed
		// component.
		Everyplay.RecordingStarted -= RecordingStarted;
		Everyplay.RecordingStopped -= RecordingStopped;
		Everyplay.ReadyForRecording -= ReadyForRecording;
    }
	
    private void ReadyForRecording(bool enable) 
	{
		// Everything is hidden first, so a false flag leaves no button visible.
		DisableAll();
		if (enable)
		{
			if(Everyplay.IsRecording())
			{
				StopButton.SetActive(true);
			} else 
			{
				RecordButton.SetActive(true);
			}
			
			if(!_isFirstRecord)
			{
				ShareButon.SetActive(true);
			}
		}
	}
	
    private void RecordingStopped() 
	{
		RecordButton.SetActive(true);
		StopButton.SetActive(false);
		ShareButon.SetActive (true);
		_isFirstRecord = false;
        
        // The product name fills both metadata strings; for "Tank" the description reads "Have you
        // ever dreamed about Tank? Yes, it's true i did it - Tank".
        string productName = Singleton<BriefingController>.Instance.m_settings["productName"];
        Dictionary<string, object> metaData = new Dictionary<string, object>();
        metaData.Add("Title", productName);
        metaData.Add("Decription", "Have you ever dreamed about " + productName + "? Yes, it's true i did it - " + productName);
        Everyplay.SetMetadata(metaData);
	}

    private void RecordingStarted() 
	{
		RecordButton.SetActive(false);
		StopButton.SetActive(true);
		ShareButon.SetActive (false);
	}

    public void OnRecord()
    {
		Everyplay.StartRecording();
    }

    public void OnStop()
    {
		Everyplay.StopRecording();
    }       
                
    public void OnShare()
    {
		Everyplay.PlayLastRecording();
    }                
}
