using UnityEngine;

/// <summary>
/// Bullet of a shooting weapon: flies straight, hurts the bone it hits and is gone after the hit or
/// its life time.
/// </summary>
public class WeaponBullet : WeaponBehavior
{
    public float speed = 30.0f;
    public float lifeTime = 2.0f;

    public void Fire(Vector3 direction)
    {
        rigidbody.isKinematic = false;
        rigidbody.useGravity = false;
        rigidbody.velocity = direction.normalized * speed;
        Invoke("Remove", lifeTime);
    }

    protected override void OnHitBone(CharacterBone bone, Vector3 point, Vector3 direction)
    {
        base.OnHitBone(bone, point, direction);
        Remove();
    }

    private void Remove()
    {
        Destroy(gameObject);
    }
}
