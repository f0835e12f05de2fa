// Stand-in for the Everyplay recording plug-in: tracks and prints recording calls; records no video.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
	public static event Action<bool> ReadyForRecording;
	public static event Action RecordingStarted, RecordingStopped;
	public static List<string> Calls = new List<string>();
	public static Dictionary<string, object> Metadata;
	static bool recording, hasRecording;

	static void Log(string s) { Calls.Add(s); Debug.Log("[Everyplay] " + s); }

	public static void AnnounceReadyForRecording(bool ready) { Log("ready for recording: " + ready); ReadyForRecording?.Invoke(ready); }

	public static bool IsRecording() { return recording; }

	public static void SetMetadata(Dictionary<string, object> metadata)
	{
		Metadata = new Dictionary<string, object>(metadata);
		var text = "SetMetadata";
		foreach (var p in Metadata) text += " " + p.Key + "=" + p.Value;
		Log(text);
	}

	public static void StartRecording()
	{
		if (recording) { Log("StartRecording (already recording)"); return; }
		recording = true;
		Log("StartRecording");
		RecordingStarted?.Invoke();
	}

	public static void StopRecording()
	{
		if (!recording) { Log("StopRecording (not recording)"); return; }
		recording = false;
		hasRecording = true;
		Log("StopRecording");
		RecordingStopped?.Invoke();
	}

	public static void PlayLastRecording() { Log(hasRecording ? "PlayLastRecording" : "PlayLastRecording (no recording yet)"); }
}
