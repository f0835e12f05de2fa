/*
 * Toggles WeaponController's sniper mode on each click and swaps the background sprite to match;
 * Start syncs the sprite with the current mode, so a mode already set elsewhere shows correctly
 * from the first frame.
 */
using UnityEngine;

public class ButtonChangeWeaponMode : MonoBehaviour
{
	// public fields
	public UISprite m_background;
    public string m_spriteNameWhenOn;
    public string m_spriteNameWhenOff;
	
	#region Monobehaviour methods

	private void Start()
    {
        UpdateButton();
    }

    private void OnClick()
    {
        Singleton<WeaponController>.Instance.m_isSniperMode = !Singleton<WeaponController>.Instance.m_isSniperMode;
        UpdateButton();
    }

    #endregion
    private void UpdateButton()
    {
        if (Singleton<WeaponController>.Instance.m_isSniperMode)
        {
            m_background.spriteName = m_spriteNameWhenOn;
        }
        else
        {
            m_background.spriteName = m_spriteNameWhenOff;
        }
    }
}
