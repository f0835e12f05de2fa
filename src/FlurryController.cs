/*
 * Sends Flurry events for app start, store and app-wall opening, tutorial completion, taps and
 * money earned, and ends the session on quit or pause. Every public method checks isEnabled first,
 * so clearing it at runtime stops further events.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryController : Singleton<FlurryController> {

	public bool isEnabled = true;

	// Use this for initialization
	void Start () {
		if(isEnabled){
			StartSession();
			// Invoke looks up the method by its string name, so renaming StartApplicationLog
			// silently drops the delayed start event.
			Invoke("StartApplicationLog", 2.0f);
		}
	}
	
	void StartApplicationLog(){
		Flurry.LogEvent("Start_Application", false);
	}
	
	void StartSession()
	{
	}
	
	void OnApplicationQuit(){
		if(isEnabled){
			Flurry.EndSession();
		}
	}
	
	void OnApplicationPause(bool state)
	{
		if(isEnabled){
			if (state){
				// app paused
				Flurry.EndSession();
			}else{
				// app resumed
				StartSession();
			}
		}
	}
	
	public void OpenStore(){
		if(isEnabled){
			Flurry.LogEvent("Open_Store", false);
		}
	}
	
	public void TutorialCompleted(){
		if(isEnabled){
			Flurry.LogEvent("Tutorial_Completed", false);
		}
	}
	
	public void OpenAppWall(){
		if(isEnabled){
			Flurry.LogEvent("Open_AppWall", false);
		}
	}
	
	public void Tap(){
		if(isEnabled){
			Debug.Log("FlurryController Tap");
			Flurry.LogEvent("Tap", false);
		}
	}
	
	public void EarnedMoney(int session, int money){
		if(isEnabled){
			Dictionary<string, string> dic = new Dictionary<string, string>();
			// The event carries one pair keyed by the session number: session 3 with money 150
			// sends {"3": "150"}.
			dic.Add(session.ToString(), money.ToString());
			Flurry.LogEvent("Money", dic, false);
		}
	}
}
