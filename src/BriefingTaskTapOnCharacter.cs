/*
 * Tutorial step that places a hint arrow near the current character and completes when
 * EventManager reports a newly created joint weapon. It then makes that weapon's joint unbreakable
 * with an infinite breakForce.
 */
using UnityEngine;

public class BriefingTaskTapOnCharacter : BriefingTask
{
    #region Fields

    public GameObject m_arrow;

    #endregion Fields

    #region Methods

    public override void OnTaskEnable()
    {
        base.OnTaskEnable();
        InputController.Instance.m_inputRecognizers.SetActive(true);
        EventManager.OnCreatedJointsWeapon += OnCreatedJointsWeapon;

        Vector3 _pelvisPos = CharacterChangeController.Instance.CurrentCharacter.pelvis.transform.position;
        _pelvisPos.x -= 0.4f;
        // The point 0.4 units left of the pelvis is projected to the screen by the main camera,
        // then back into world space by the UI camera for layer 16. Keeping the arrow's own z
        // changes only its on-screen position.
        Vector3 _pos = Camera.main.WorldToScreenPoint(_pelvisPos);
        Vector3 _worldPos = UICamera.FindCameraForLayer(16).camera.ScreenToWorldPoint(_pos);
        
        _worldPos.z = m_arrow.transform.position.z;
        m_arrow.transform.position = _worldPos;
    }

    public override void OnTaskDisable()
    {
        base.OnTaskDisable();
        EventManager.OnCreatedJointsWeapon -= OnCreatedJointsWeapon;
        InputController.Instance.m_inputRecognizers.SetActive(false);
    }

    private void OnCreatedJointsWeapon(Weapon weapon)
    {
        weapon.m_jointToCharacter.breakForce = float.PositiveInfinity;
        Complete();
    }

    #endregion Methods
}
