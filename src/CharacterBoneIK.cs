using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// IK bone. ClearActiveBones switches every active one off, so physics alone drives the ragdoll.
/// </summary>
public class CharacterBoneIK : MonoBehaviour
{
    private static List<CharacterBoneIK> m_activeBones = new List<CharacterBoneIK>();

    public static void ClearActiveBones()
    {
        foreach (CharacterBoneIK bone in m_activeBones.ToArray())
            bone.enabled = false;
        m_activeBones.Clear();
    }

    private void OnEnable()
    {
        m_activeBones.Add(this);
    }

    private void OnDisable()
    {
        m_activeBones.Remove(this);
    }
}
