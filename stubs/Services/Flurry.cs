// Stand-in for the Flurry analytics plug-in: records and prints events; sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class Flurry
{
	public static List<(string Name, Dictionary<string, string> Parameters)> Events = new List<(string, Dictionary<string, string>)>();
	public static int SessionsEnded;

	public static void LogEvent(string name, bool timed) { LogEvent(name, null, timed); }

	public static void LogEvent(string name, Dictionary<string, string> parameters, bool timed)
	{
		var copy = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
		Events.Add((name, copy));
		var text = "[Flurry] LogEvent " + name + (timed ? " (timed)" : "");
		foreach (var p in copy) text += " " + p.Key + "=" + p.Value;
		Debug.Log(text);
	}

	public static void EndSession() { SessionsEnded++; Debug.Log("[Flurry] EndSession"); }
}
