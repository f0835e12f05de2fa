using UnityEngine;

/// <summary>
/// Stays on the ground under the character. It leaves the character's hierarchy so it does not fall
/// with the ragdoll.
/// </summary>
public class Shadow : MonoBehaviour
{
    private Character m_character;
    private float m_groundY;

    private void Awake()
    {
        for (Transform t = transform; t != null && m_character == null; t = t.parent)
            m_character = t.GetComponent<Character>();
        m_groundY = transform.position.y;
        transform.parent = null;
    }

    private void LateUpdate()
    {
        if (m_character == null)
            return;
        Vector3 pos = m_character.CharacterPosition;
        pos.y = m_groundY;
        transform.position = pos;
    }
}
