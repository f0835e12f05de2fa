using UnityEngine;

/// <summary>
/// A weapon of the catalogue. Prefabs in Resources "Weapons" make their copies with InitWeapon: a
/// thrown weapon flies with the controller's force, a shooting weapon's copy is the preview that
/// fires bullets, and a joint weapon ties a bone to a point of the scene.
/// </summary>
public class Weapon : MonoBehaviour
{
    public enum WeaponType
    {
        WT_THROW,
        WT_SHOOT,
        WT_JOINT,
    }

    public WeaponType type;
    public int price;
    public float force = 500.0f;
    public float lifeTime = 6.0f;

    public WeaponBullet bulletPrefab;
    public Transform muzzle;
    public float shotRate = 0.2f;

    public Joint m_jointToCharacter;
    public GameObject m_secondtJoint;
    public float ropeLength = 1.0f;

    private int m_layer;
    private float m_lastShotTime = float.NegativeInfinity;
    private bool m_isAnchored;

    private void Awake()
    {
        m_layer = gameObject.layer;
    }

    /// <summary>
    /// Called on the prefab: makes a copy at position facing direction. Unless isAddForce is false,
    /// a thrown copy is pushed along direction with its force plus increaseForce.
    /// </summary>
    public Weapon InitWeapon(Vector3 position, Vector3 direction, Vector3 increaseForce, bool isAddForce = true)
    {
        Weapon weapon = ((GameObject)Instantiate(gameObject)).GetComponent<Weapon>();
        weapon.transform.position = position;
        if (direction != Vector3.zero)
            weapon.transform.forward = direction;

        if (type == WeaponType.WT_THROW)
        {
            weapon.rigidbody.isKinematic = false;
            if (isAddForce)
                weapon.rigidbody.AddForce(direction * force + increaseForce);
            weapon.Invoke("Destroy", lifeTime);
        }
        return weapon;
    }

    public void CharCollisionDelay(float delay)
    {
        gameObject.layer = Singleton<WeaponController>.Instance.layerWeaponNoCollideChar;
        CancelInvoke("RestoreLayer");
        Invoke("RestoreLayer", delay);
    }

    private void RestoreLayer()
    {
        gameObject.layer = m_layer;
    }

    #region Shooting

    /// <summary>
    /// Fires one bullet along the preview's forward, no faster than shotRate.
    /// </summary>
    public void Shotting()
    {
        Transform from = (muzzle != null) ? muzzle : transform;
        Shotting(from.position, -transform.forward);
    }

    /// <summary>
    /// direction points from the target back toward the shooter, as the sniper aim passes it; the
    /// bullet flies the opposite way.
    /// </summary>
    public void Shotting(Vector3 position, Vector3 direction)
    {
        if (bulletPrefab == null || Time.time - m_lastShotTime < shotRate)
            return;
        m_lastShotTime = Time.time;

        WeaponBullet bullet = (WeaponBullet)Instantiate(bulletPrefab, position, Quaternion.LookRotation(-direction));
        bullet.Fire(-direction);
        EventManager.NotifyCreatedBullet(bullet);
    }

    #endregion

    #region Joint

    public void AttachJoint(GameObject pickObject)
    {
        m_jointToCharacter.connectedBody = pickObject.rigidbody;
        EventManager.NotifyCreatedJointsWeapon(this);
    }

    /// <summary>
    /// Anchors the second end at position; the first end, holding the bone, then hangs from it.
    /// </summary>
    public void MoveToJoint(Vector3 position)
    {
        m_secondtJoint.transform.parent = null;
        m_secondtJoint.transform.position = position;
        m_isAnchored = true;
    }

    private void FixedUpdate()
    {
        if (!m_isAnchored || m_secondtJoint == null)
            return;
        Vector3 anchor = m_secondtJoint.transform.position;
        Vector3 offset = transform.position - anchor;
        if (offset.magnitude > ropeLength)
        {
            transform.position = anchor + offset.normalized * ropeLength;
            rigidbody.velocity = Vector3.zero;
        }
    }

    private void OnDestroy()
    {
        if (m_secondtJoint != null && m_secondtJoint.transform.parent == null)
            Destroy(m_secondtJoint);
    }

    #endregion

    public void Destroy()
    {
        Destroyer destroyer = GetComponent<Destroyer>();
        if (destroyer != null)
            destroyer.Destroy();
        else
            Destroy(gameObject);
    }
}
