// Stand-in for NGUI's widgets and tweens (UIWidget, UILabel, UISprite, UITexture, UITweener, TweenColor, NGUITools): they hold their data; nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public int depth;
	public Material material;
	public Color color = Color.white;

	// Only a UITexture knows its pixel size here (sprite sizes live in an atlas that is not simulated).
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UITexture : UIWidget
{
	Texture m_texture;

	public Texture mainTexture
	{
		get { return material != null ? material.mainTexture : m_texture; }
		set { m_texture = value; if (material != null) material.mainTexture = value; }
	}

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null && tex.width > 0 && tex.height > 0)
			transform.localScale = new Vector3(tex.width, tex.height, 1f);
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float tweenFactor;
	bool m_forward = true;

	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
	}

	void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		tweenFactor = Mathf.Clamp01(tweenFactor + (m_forward ? step : -step));
		// Snaps the last bit so float sums of frame times still end on time.
		bool done = m_forward ? tweenFactor >= 0.9999f : tweenFactor <= 0.0001f;
		if (done)
			tweenFactor = m_forward ? 1f : 0f;
		OnUpdate(tweenFactor);
		if (!done)
			return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
	}

	protected abstract void OnUpdate(float factor);
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = Color.Lerp(from, to, factor);
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;
}
