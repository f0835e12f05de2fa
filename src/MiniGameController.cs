/*
 * Runs the falling-weapon mini-game. OnToMiniGame schedules DropWeapon at once and then every
 * interval seconds, opens the popup and raises GuiEventer.OnToMiniGame. OnOutMiniGame stops the
 * schedule, destroys every weapon still in m_weapons and raises OnOutMiniGame. Each dropped weapon
 * reports back through its hit callbacks, which remove and destroy it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The "ragdoll" mini-game: weapons fall over the character at an interval and hurt it when they hit.
/// </summary>
public class MiniGameController : MonoBehaviour
{
    public WeaponFall[] weaponPrefabs;
    public float interval = 1.0f;
    public float height = 3.0f;
    public float spreadX = 0.3f;
    public GuiPopupWindowMiniGame popupWindow;

    private List<WeaponFall> m_weapons = new List<WeaponFall>();

    public void OnToMiniGame()
    {
        InvokeRepeating("DropWeapon", 0.0f, interval);
        popupWindow.ShowWindow();
        if (GuiEventer.OnToMiniGame != null)
            GuiEventer.OnToMiniGame();
    }

    public void OnOutMiniGame()
    {
        CancelInvoke("DropWeapon");
        foreach (WeaponFall weapon in m_weapons)
            weapon.Destroy();
        m_weapons.Clear();
        if (GuiEventer.OnOutMiniGame != null)
            GuiEventer.OnOutMiniGame();
    }

    private void DropWeapon()
    {
        Vector3 target = Singleton<CharacterChangeController>.Instance.CurrentCharacter.miniGameTarget.transform.position;
        // The x offset is a float in [-spreadX, spreadX]: with the defaults and a target at (0, 1,
        // 0), a weapon starts between (-0.3, 4, 0) and (0.3, 4, 0).
        Vector3 position = target + new Vector3(Random.Range(-spreadX, spreadX), height, 0.0f);
        WeaponFall prefab = weaponPrefabs[Random.Range(0, weaponPrefabs.Length)];
        WeaponFall weapon = (WeaponFall)Instantiate(prefab, position, Quaternion.identity);
        weapon.OnHitCharacter = OnHitCharacter;
        weapon.OnHitGround = OnHitGround;
        m_weapons.Add(weapon);
    }

    private void OnHitCharacter(WeaponFall weapon, CharacterBone bone)
    {
        // A hit without a CharacterBone deals no damage, but the weapon is still removed.
        if (bone != null)
            bone.character.Damage(bone, weapon.damage, weapon.transform.position, Vector3.down);
        Remove(weapon);
    }

    private void OnHitGround(WeaponFall weapon)
    {
        Remove(weapon);
    }

    private void Remove(WeaponFall weapon)
    {
        m_weapons.Remove(weapon);
        weapon.Destroy();
    }

    private void OnBack()
    {
        Singleton<GameController>.Instance.SetGameType(GameController.GameType.GT_KICKING);
    }
}
