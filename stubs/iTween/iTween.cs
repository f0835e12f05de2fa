// Stand-in for iTween: MoveTo/RotateTo tween a transform linearly over scaled time, MoveUpdate eases toward a point, Stop ends tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tweens world position or rotation linearly by adding one component per tween, which destroys
/// itself when its time runs out.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutSine }

	public static List<iTween> tweens = new List<iTween>();

	bool m_rotate;
	float m_time, m_elapsed;
	Vector3 m_fromPos, m_toPos;
	Quaternion m_fromRot, m_toRot;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool rotate)
	{
		tweens.RemoveAll(t => t == null);
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.m_rotate == rotate)
				old.Finish();
		// Easing arguments are ignored and motion is linear, unlike iTween, whose default ease is
		// easeOutExpo.
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		Vector3 value = (Vector3)args[rotate ? "rotation" : "position"];
		if (time <= 0f)
		{
			if (rotate)
				target.transform.rotation = Quaternion.Euler(value);
			else
				target.transform.position = value;
			return;
		}
		iTween t = target.AddComponent<iTween>();
		t.m_rotate = rotate;
		t.m_time = time;
		t.m_toPos = value;
		t.m_toRot = Quaternion.Euler(value);
		tweens.Add(t);
	}

	/// Moves part of the way each call: fraction = Clamp01(deltaTime * 20 / time), so JointObject's time (100 * deltaTime) gives 0.2 per frame.
	public static void MoveUpdate(GameObject target, Hashtable args)
	{
		float time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		float fraction = time <= 0f ? 1f : Mathf.Clamp01(Time.deltaTime * 20f / time);
		target.transform.position = Vector3.Lerp(target.transform.position, (Vector3)args["position"], fraction);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>())
			t.Finish();
	}

	void Start()
	{
		m_fromPos = transform.position;
		m_fromRot = transform.rotation;
	}

	void Update()
	{
		m_elapsed += Time.deltaTime;
		float f = m_elapsed >= m_time - 0.0001f ? 1f : m_elapsed / m_time;
		if (m_rotate)
			transform.rotation = f >= 1f ? m_toRot : Quaternion.Slerp(m_fromRot, m_toRot, f);
		else
			transform.position = f >= 1f ? m_toPos : Vector3.Lerp(m_fromPos, m_toPos, f);
		if (f >= 1f)
			Finish();
	}

	void Finish()
	{
		tweens.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void OnDestroy() { tweens.Remove(this); }
}
