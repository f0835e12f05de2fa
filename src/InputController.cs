using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the gestures aimed at it into the game's actions: a tap creates the current weapon, a drag
/// on the fallen character drags it, a drag with a shooting weapon moves its preview and fires, and a
/// drag with a thrown weapon throws it on release. isFocus is set while a GUI window is open.
/// </summary>
public class InputController : Singleton<InputController>
{
    public GameObject m_inputRecognizers;
    public GuiPopupWindow guiPopupWindow;

    [HideInInspector]
    public bool m_isNotCreateNewWeapon;
    [HideInInspector]
    public bool m_isShotWeaponInit;
    [HideInInspector]
    public bool isRagdollControlEnabled = true;
    [HideInInspector]
    public bool isWeaponControlEnabled = true;
    [HideInInspector]
    public bool isFocus;

    // Each finger that drags the ragdoll holds the character's joint of the same index.
    private List<int> m_dragRagdollFingers = new List<int>();
    private bool m_isShooting;
    private Vector3 m_shotPosition;

    private void OnTap(TapGesture gesture)
    {
        if (!enabled || isFocus || !isWeaponControlEnabled)
            return;

        WeaponController weaponController = Singleton<WeaponController>.Instance;
        Weapon weapon = weaponController.GetCurrentWeapon();
        if (weapon == null || weapon.type == Weapon.WeaponType.WT_SHOOT)
            return;

        RaycastHit hit;
        GameObject pickObject = null;
        Vector3 position = gesture.Position;
        if (Singleton<CharacterChangeController>.Instance.CurrentCharacter.PickRagdoll(position, out hit, true))
            pickObject = hit.rigidbody != null ? hit.rigidbody.gameObject : hit.collider.gameObject;

        // Only anchoring a pending joint is allowed while new weapons are blocked.
        if (m_isNotCreateNewWeapon && (!weaponController.IsJointCurrentWeapon || pickObject != null))
            return;

        Singleton<FlurryController>.Instance.Tap();
        weaponController.InitWeapon(position, pickObject, hit.point);
    }

    private void OnDrag(DragGesture gesture)
    {
        if (!enabled || isFocus)
            return;

        Character character = Singleton<CharacterChangeController>.Instance.CurrentCharacter;
        WeaponController weaponController = Singleton<WeaponController>.Instance;
        Vector3 position = gesture.Position;
        Vector3 startPosition = gesture.StartPosition;
        int finger = (gesture.Fingers.Count > 0) ? gesture.Fingers[0].Index : 0;

        switch (gesture.Phase)
        {
            case ContinuousGesturePhase.Started:
                if (isRagdollControlEnabled && character.charState != Character.CharState.CS_ANIM && character.PickRagdoll(startPosition))
                {
                    character.SetState(Character.CharState.CS_RAGDOLL_DRAG, finger);
                    if (character.UpdatePickRagdoll(startPosition, finger))
                    {
                        m_dragRagdollFingers.Add(finger);
                        UpdateDragRagdoll(character, position, finger);
                    }
                    else
                        character.RemoveRagdollJoint(finger);
                }
                else if (isWeaponControlEnabled && weaponController.IsShotingCurrentWeapon)
                {
                    m_isShooting = true;
                    m_shotPosition = position;
                    weaponController.ShotWeaponUpdate(position, !m_isShotWeaponInit);
                    m_isShotWeaponInit = true;
                }
                break;

            case ContinuousGesturePhase.Updated:
                if (m_dragRagdollFingers.Contains(finger))
                    UpdateDragRagdoll(character, position, finger);
                else if (m_isShooting)
                    m_shotPosition = position;
                break;

            case ContinuousGesturePhase.Ended:
                if (m_dragRagdollFingers.Remove(finger))
                {
                    character.RemoveRagdollJoint(finger);
                }
                else if (m_isShooting)
                {
                    EndDrag();
                }
                else if (isWeaponControlEnabled && !m_isNotCreateNewWeapon)
                {
                    Weapon weapon = weaponController.GetCurrentWeapon();
                    // A drag that starts by the character is a slap, not a throw.
                    if (weapon != null && weapon.type == Weapon.WeaponType.WT_THROW && !weaponController.IsClosePositionToChar(startPosition))
                        weaponController.InitWeapon(position, startPosition);
                }
                break;
        }
    }

    private void UpdateDragRagdoll(Character character, Vector3 position, int finger)
    {
        if (!character.UpdateDragRagdoll(position, finger))
        {
            character.RemoveRagdollJoint(finger);
            m_dragRagdollFingers.Remove(finger);
        }
    }

    private void EndDrag()
    {
        foreach (int finger in m_dragRagdollFingers)
            Singleton<CharacterChangeController>.Instance.CurrentCharacter.RemoveRagdollJoint(finger);
        if (m_isShooting)
        {
            Singleton<WeaponController>.Instance.ShotWeaponSetActive(false);
            m_isShotWeaponInit = false;
        }
        m_dragRagdollFingers.Clear();
        m_isShooting = false;
    }

    private void Update()
    {
        // The preview keeps firing while the finger is down, even when it does not move.
        if (m_isShooting && !isFocus)
        {
            Singleton<WeaponController>.Instance.ShotWeaponUpdate(m_shotPosition, !m_isShotWeaponInit);
            m_isShotWeaponInit = true;
        }
    }

    private void OnDisable()
    {
        EndDrag();
    }
}
