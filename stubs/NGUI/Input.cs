// Stand-in for NGUI's input side (UICamera, UIButtonMessage and the plain button scripts); UICamera.Click is the host's tap on a UI object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// The UICamera on an active object whose Camera renders the layer, or null.
	public static UICamera FindCameraForLayer(int layer)
	{
		foreach (UICamera ui in (UICamera[])FindObjectsOfType(typeof(UICamera)))
		{
			Camera cam = ui.camera;
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0)
				return ui;
		}
		return null;
	}

	/// Sends OnClick as a hit on the object would: only to an active object with an enabled collider.
	public static bool Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy)
			return false;
		Collider c = go.collider;
		if (c == null || !c.enabled)
			return false;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName))
			return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIImageButton : MonoBehaviour
{
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
}

public class UIButton : MonoBehaviour { }

public class UIButtonSound : MonoBehaviour { }

public class UIButtonScale : MonoBehaviour { }

public class UIDraggablePanel : MonoBehaviour { }
