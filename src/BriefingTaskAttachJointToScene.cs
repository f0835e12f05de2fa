/*
 * Tutorial step that turns input recognizers back on and blocks creating new weapons until
 * EventManager reports a weapon joint attached to the scene. It then sets that weapon's
 * character-joint breakForce to 40 and completes. The disable hook removes the subscription and
 * undoes the input and weapon-creation changes.
 */
using UnityEngine;

public class BriefingTaskAttachJointToScene : BriefingTask
{
    #region Methods

    public override void OnTaskEnable()
    {
        base.OnTaskEnable();
        InputController.Instance.m_inputRecognizers.SetActive(true);
        EventManager.OnJointsWeaponAttachToScene += OnJointsWeaponAttachToScene;
        InputController.Instance.m_isNotCreateNewWeapon = true;
    }

    public override void OnTaskDisable()
    {
        base.OnTaskDisable();
        EventManager.OnJointsWeaponAttachToScene -= OnJointsWeaponAttachToScene;
        InputController.Instance.m_inputRecognizers.SetActive(false);
        InputController.Instance.m_isNotCreateNewWeapon=false;
    }

    private void OnJointsWeaponAttachToScene(Weapon weapon)
    {
        weapon.m_jointToCharacter.breakForce = 40;
        Complete();
    }

    #endregion Methods
}
