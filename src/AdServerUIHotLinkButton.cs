/*
 * Shows one ad-server hotlink as an NGUI button. When server properties load, and on each enable,
 * it either hides the button or shows it and fetches the hotlink's icon into a UITexture. A click
 * runs the hotlink. Hiding records the enabled state of each UIWidget on the object and the active
 * state of each direct child, then turns them and the collider off; showing restores exactly those
 * recorded states and drops the records. Awake uses reflection to check whether UITexture has a
 * writable public mainTexture property, which decides how the icon is assigned.
 */
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using Velvovex;

[RequireComponent(typeof(BoxCollider))]
[ExecuteInEditMode]
[AddComponentMenu("AdServer/HotLink button")]
public class AdServerUIHotLinkButton : MonoBehaviour
{
	public UITexture ApplicationIconContainer;
	public int HotlinkIndex;
	public bool DisableHotlinkIfNoHoltink = true;

	private PropertyInfo _v3Property;
	private bool checkedVersion = false;
	private Texture2D	icon = null;

	private Dictionary<MonoBehaviour, bool> oldEnables;
	private Dictionary<GameObject, bool> oldEnablesChilds;

	// Use this for initialization
	void Awake () 
	{
		checkNGUIVersion();
		icon = null;
		AdServerCustomManager.OnLoadedActualPropertiesFromServer += onLoadData;
	}

	private void onLoadData() 
	{
		// Negative indices are made positive rather than rejected, so -2 behaves as 2.
		if(HotlinkIndex < 0)
			HotlinkIndex = Mathf.Abs(HotlinkIndex);

		// With 2 available hotlinks, indices 0 and 1 are shown and index 2 is hidden. When
		// DisableHotlinkIfNoHoltink is false, the button is enabled and the icon requested even
		// for an index past the count.
		if(DisableHotlinkIfNoHoltink && AdServer.getCountAvailableHotlinks() <= HotlinkIndex)
			DisableHotlink();
		else
		{
			EnableHotlink();
			AdServer.GetHotLinkIcon(HotlinkIndex, (Texture2D tex) =>
			{
				icon = tex;

				if(ApplicationIconContainer != null && icon != null) 
				{
					// Uses the reflected setter when Awake found one; otherwise the icon goes on
					// the widget material's mainTexture.
					if(_v3Property != null) 
						_v3Property.GetSetMethod(false).Invoke(ApplicationIconContainer, new object[] { icon });
					else
						ApplicationIconContainer.material.mainTexture = icon;
				}
			});
		}
	}

	private void DisableHotlink()
	{
		// Restores any earlier hidden state first, so the states recorded below are the originals.
		// Without this, a second call would record false for everything and nothing would come
		// back on.
		EnableHotlink();

		// diable renderers
		MonoBehaviour[] renderers = GetComponents<UIWidget>();
		oldEnables = new Dictionary<MonoBehaviour, bool>();
		collider.enabled = false;
		for(int i = 0; i < renderers.Length; i ++)
		{
			oldEnables[renderers[i]] = renderers[i].enabled;
			renderers[i].enabled = false;
		}

		oldEnablesChilds = new Dictionary<GameObject, bool>();
		for(int i = 0; i < transform.childCount; i ++)
		{
			oldEnablesChilds[transform.GetChild(i).gameObject] = transform.GetChild(i).gameObject.activeSelf;
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	private void EnableHotlink()
	{
		// Restores only the objects DisableHotlink recorded; nulling the maps makes a repeated
		// call just re-enable the collider.
		if(oldEnablesChilds != null) {
			foreach(var pair in oldEnablesChilds) {
				pair.Key.SetActive(pair.Value);
			}
			oldEnablesChilds = null;
		}

		if(oldEnables != null)
		{
			foreach(var pair in oldEnables)
			{
				pair.Key.enabled = pair.Value;
			}
			oldEnables = null;
		}
		collider.enabled = true;
	}

	void OnDestroy()
	{
		AdServerCustomManager.OnLoadedActualPropertiesFromServer -= onLoadData;
	}

	void OnEnable() 
	{
		onLoadData();
	}

	void OnClick()
	{
		if(HotlinkIndex < 0)
			HotlinkIndex = Mathf.Abs(HotlinkIndex);

		AdServer.ExecuteHotLink(HotlinkIndex);
	}

	void checkNGUIVersion() 
	{
		PropertyInfo propertyInfo = typeof(UITexture).GetProperty("mainTexture", BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.Instance);
		if (propertyInfo != null && propertyInfo.CanWrite) {
			_v3Property = propertyInfo;
		}
		else {
			_v3Property = null;
		}
		
		checkedVersion = true;
	}
}
