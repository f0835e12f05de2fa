using UnityEngine;

/// <summary>
/// One ragdoll bone: knows its character, can leave picking while it is held, maps a hit point to
/// the side of the bone it lies on and reports hard hits on the location's ground.
/// </summary>
public class CharacterBone : MonoBehaviour
{
    public int layerIgnorePick = 2;
    public int layerLocation = 9;

    private Character m_character;
    private int m_layer;

    public Character character
    {
        get { return m_character; }
    }

    private void Awake()
    {
        m_layer = gameObject.layer;
        for (Transform t = transform; t != null && m_character == null; t = t.parent)
            m_character = t.GetComponent<Character>();
    }

    public void SetEnabledBoneForPick(bool isEnabled)
    {
        gameObject.layer = isEnabled ? m_layer : layerIgnorePick;
    }

    /// <summary>
    /// The side is the axis along which the point lies farthest from the bone's centre: above is the
    /// top, toward the camera (+z) the front, away from it the back, and left or right on x.
    /// </summary>
    public bool GetSide(Vector3 point, out DecalSystem.SideDecal side)
    {
        Vector3 center = collider != null ? collider.bounds.center : transform.position;
        Vector3 d = point - center;
        float ax = Mathf.Abs(d.x), ay = Mathf.Abs(d.y), az = Mathf.Abs(d.z);

        if (ay >= ax && ay >= az && d.y > 0.0f)
            side = DecalSystem.SideDecal.SD_TOP;
        else if (ax >= az)
            side = (d.x < 0.0f) ? DecalSystem.SideDecal.SD_LEFT : DecalSystem.SideDecal.SD_RIGHT;
        else
            side = (d.z >= 0.0f) ? DecalSystem.SideDecal.SD_FRONT : DecalSystem.SideDecal.SD_BACK;

        return true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (m_character != null && collision.gameObject.layer == layerLocation)
            m_character.HitOnGround(collision.relativeVelocity.magnitude);
    }
}
