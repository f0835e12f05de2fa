// Stand-in for FingerGestures' tap and drag recognizers: they read Input.touches each frame and send OnTap / OnDrag, one finger per gesture.
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Finger
{
	public int Index;
	public Vector2 Position, StartPosition;
}

public class Gesture
{
	public Vector2 Position, StartPosition;
	public List<Finger> Fingers = new List<Finger>();
}

public class TapGesture : Gesture { }

public class DragGesture : Gesture
{
	public ContinuousGesturePhase Phase;
}

public abstract class GestureRecognizer : MonoBehaviour
{
	public GameObject EventMessageTarget;

	protected class Track
	{
		public Finger finger = new Finger();
		public float startTime, maxDistance;
		public Vector2 last;
		public DragGesture drag;
	}

	readonly Dictionary<int, Track> m_tracks = new Dictionary<int, Track>();

	void Update()
	{
		// Only Input.touches is read, so mouse clicks make no gestures here, while the library
		// also turns mouse input into fingers.
		foreach (Touch touch in Input.touches)
		{
			Track track;
			if (touch.phase == TouchPhase.Began)
			{
				track = new Track { startTime = Time.realtimeSinceStartup, last = touch.position };
				track.finger.Index = touch.fingerId;
				track.finger.StartPosition = touch.position;
				m_tracks[touch.fingerId] = track;
			}
			else if (!m_tracks.TryGetValue(touch.fingerId, out track))
				continue;
			track.finger.Position = touch.position;
			track.maxDistance = Mathf.Max(track.maxDistance, (touch.position - track.finger.StartPosition).magnitude);
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			OnTouch(track, ended);
			track.last = touch.position;
			if (ended)
				m_tracks.Remove(touch.fingerId);
		}
	}

	// Touches that began while the recognizer was off are never picked up.
	void OnDisable() { m_tracks.Clear(); }

	protected abstract void OnTouch(Track track, bool ended);

	protected void Send(string message, Gesture gesture, Track track)
	{
		gesture.Position = track.finger.Position;
		gesture.StartPosition = track.finger.StartPosition;
		if (gesture.Fingers.Count == 0)
			gesture.Fingers.Add(track.finger);
		GameObject target = EventMessageTarget != null ? EventMessageTarget : gameObject;
		target.SendMessage(message, gesture, SendMessageOptions.DontRequireReceiver);
	}
}

public class TapRecognizer : GestureRecognizer
{
	public float MaxDuration = 0.5f;
	public float MoveTolerance = 20f;

	protected override void OnTouch(Track track, bool ended)
	{
		if (ended && track.maxDistance < MoveTolerance && Time.realtimeSinceStartup - track.startTime <= MaxDuration)
			Send("OnTap", new TapGesture(), track);
	}
}

public class DragRecognizer : GestureRecognizer
{
	public float MoveTolerance = 10f;

	protected override void OnTouch(Track track, bool ended)
	{
		DragGesture g = track.drag;
		if (g == null)
		{
			if (ended || track.maxDistance <= MoveTolerance)
				return;
			g = track.drag = new DragGesture { Phase = ContinuousGesturePhase.Started };
		}
		else if (ended)
			g.Phase = ContinuousGesturePhase.Ended;
		else if (track.finger.Position != track.last)
			g.Phase = ContinuousGesturePhase.Updated;
		else
			return;
		Send("OnDrag", g, track);
	}
}
