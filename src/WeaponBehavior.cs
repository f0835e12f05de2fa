using UnityEngine;

/// <summary>
/// What a weapon does when it hits a bone: damages the bone's character at the hit point and plays
/// the hit effect there.
/// </summary>
public class WeaponBehavior : MonoBehaviour
{
    public float damage = 1.0f;
    public float particleOffsetOnDir = 0.05f;
    public bool isBloodFountain;

    private bool m_isHit;

    /// <summary>
    /// Direction from the camera to the weapon.
    /// </summary>
    public Vector3 CameraDirection()
    {
        return (transform.position - Camera.main.transform.position).normalized;
    }

    private void OnCollisionEnter(Collision collision)
    {
        CharacterBone bone = collision.collider.GetComponent<CharacterBone>();
        // A weapon hurts the character once; afterwards it only falls against the body.
        if (bone != null && bone.character != null && enabled && !m_isHit)
        {
            m_isHit = true;
            Vector3 direction = collision.relativeVelocity.normalized;
            if (direction == Vector3.zero)
                direction = CameraDirection();
            OnHitBone(bone, collision.contacts[0].point, direction);
        }
    }

    protected virtual void OnHitBone(CharacterBone bone, Vector3 point, Vector3 direction)
    {
        Character character = bone.character;
        character.Damage(bone, damage, point, direction);
        if (isBloodFountain)
            character.ParticleHitFountainPlay(bone, point, direction, particleOffsetOnDir);
        else
            character.ParticleHitPlay(bone, point, direction, particleOffsetOnDir);
    }
}
