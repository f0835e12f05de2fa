// Stand-in for the Prime31 Facebook plug-in: records and prints dialogs; opens no session by itself and posts nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;
		public P31Error(string message) { this.message = message; }
	}

	public static class Utils
	{
		public static void logObject(object obj) { Debug.Log("[Prime31] " + Describe(obj)); }

		static string Describe(object obj)
		{
			if (obj is IDictionary d) { var parts = new List<string>(); foreach (DictionaryEntry e in d) parts.Add(e.Key + ": " + Describe(e.Value)); return "{" + string.Join(", ", parts) + "}"; }
			if (obj is IEnumerable list && !(obj is string)) { var parts = new List<string>(); foreach (var o in list) parts.Add(Describe(o)); return "[" + string.Join(", ", parts) + "]"; }
			return obj == null ? "null" : obj.ToString();
		}
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent, reauthorizationSucceededEvent;
		public static event Action<P31Error> loginFailedEvent, reauthorizationFailedEvent;

		internal static void RaiseSessionOpened() { sessionOpenedEvent?.Invoke(); }
	}

	public static class FacebookCombo
	{
		public static bool SessionValid;
		public static string LastDialogMethod;
		public static Dictionary<string, string> LastDialogParameters;

		public static void init() { Debug.Log("[Facebook] init"); }

		public static bool isSessionValid() { return SessionValid; }

		public static void AnnounceSessionOpened()
		{
			SessionValid = true;
			Debug.Log("[Facebook] session opened");
			FacebookManager.RaiseSessionOpened();
		}

		public static void showDialog(string method, Dictionary<string, string> parameters)
		{
			LastDialogMethod = method;
			LastDialogParameters = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
			var text = "[Facebook] showDialog " + method;
			foreach (var p in LastDialogParameters) text += "\n  " + p.Key + " = " + p.Value;
			Debug.Log(text);
		}
	}
}
