using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Wakes the ragdoll: puts the root under the fallen pelvis, blends every bone back to its pose with
/// one Tweener per bone, then reattaches the bones and returns the character to idle.
/// </summary>
public class RagdollToAnim : MonoBehaviour
{
    public float borderMarginToRelTrans = 0.5f;

    private Character m_character;
    private List<Tweener> m_tweeners = new List<Tweener>();
    private List<Vector3> m_poseLocalPositions = new List<Vector3>();
    private List<Quaternion> m_poseLocalRotations = new List<Quaternion>();
    private bool m_isPlaying;

    private void Start()
    {
        m_character = GetComponent<Character>();
        foreach (Rigidbody body in m_character.ragdollRigidBodies)
        {
            Tweener tweener = body.GetComponent<Tweener>();
            if (tweener == null)
                tweener = body.gameObject.AddComponent<Tweener>();
            m_tweeners.Add(tweener);
            m_poseLocalPositions.Add(body.transform.localPosition);
            m_poseLocalRotations.Add(body.transform.localRotation);
        }
    }

    public void Play()
    {
        Stop();
        if (m_tweeners.Count == 0)
        {
            OnBlendComplete();
            return;
        }

        int count = m_tweeners.Count;
        Vector3[] positions = new Vector3[count];
        Quaternion[] rotations = new Quaternion[count];
        for (int i = 0; i < count; ++i)
        {
            positions[i] = m_tweeners[i].transform.position;
            rotations[i] = m_tweeners[i].transform.rotation;
        }

        // The root goes under the pelvis, kept inside the screen bodies and at its own height.
        Vector3 dest = m_character.pelvis.position;
        dest = Singleton<ScreenColliders>.Instance.CorrectPoisition(dest, borderMarginToRelTrans, borderMarginToRelTrans, 0.0f, 0.0f);
        dest.y = transform.position.y;
        dest.z = transform.position.z;
        transform.position = dest;

        // The pose is read with every bone back at its local pose under the moved root, then the
        // bones are put back where they lay and blended toward it.
        for (int i = 0; i < count; ++i)
        {
            m_tweeners[i].transform.localPosition = m_poseLocalPositions[i];
            m_tweeners[i].transform.localRotation = m_poseLocalRotations[i];
        }
        for (int i = 0; i < count; ++i)
            m_tweeners[i].Calculate(m_tweeners[i].transform);
        for (int i = 0; i < count; ++i)
        {
            m_tweeners[i].transform.position = positions[i];
            m_tweeners[i].transform.rotation = rotations[i];
        }

        m_isPlaying = true;
        m_tweeners[0].OnComplete = OnBlendComplete;
        foreach (Tweener tweener in m_tweeners)
            tweener.Play();
    }

    public void Stop()
    {
        if (!m_isPlaying)
            return;
        m_isPlaying = false;
        m_tweeners[0].OnComplete = null;
        foreach (Tweener tweener in m_tweeners)
        {
            tweener.Stop();
            tweener.RetrieveParent();
        }
    }

    private void OnBlendComplete()
    {
        m_isPlaying = false;
        for (int i = 0; i < m_tweeners.Count; ++i)
        {
            m_tweeners[i].OnComplete = null;
            m_tweeners[i].RetrieveParent();
            m_tweeners[i].transform.localPosition = m_poseLocalPositions[i];
            m_tweeners[i].transform.localRotation = m_poseLocalRotations[i];
        }

        m_character.BodiesDeactivate();
        m_character.BodiesVelocityZeroing();
        m_character.SetAnimState(Character.CharAnimState.CAS_IDLE);
    }
}
