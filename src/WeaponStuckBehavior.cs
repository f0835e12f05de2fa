using UnityEngine;

/// <summary>
/// A weapon that sticks in the bone it hits and stays there until the character drops it.
/// </summary>
public class WeaponStuckBehavior : WeaponBehavior
{
    public Weapon weapon;

    private bool m_isStuck;

    protected override void OnHitBone(CharacterBone bone, Vector3 point, Vector3 direction)
    {
        base.OnHitBone(bone, point, direction);
        if (m_isStuck)
            return;

        m_isStuck = true;
        weapon.CancelInvoke("Destroy");
        rigidbody.isKinematic = true;
        rigidbody.velocity = Vector3.zero;
        transform.parent = bone.transform;
        bone.character.stuckWeapons.Add(this);
    }
}
