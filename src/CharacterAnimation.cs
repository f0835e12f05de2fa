/*
 * Schedules the character's random clips. InitTime sets a deadline on Time.time, and IsReachedTime
 * is true once that deadline has passed while no clip plays. PlayAnim then crossfades over 0.3
 * seconds to a random rndClips entry. Update notices when that clip stops, calls Stop to clear it
 * and set the next deadline interval seconds ahead, and puts a character still in CS_ANIM back to
 * idle.
 */
using UnityEngine;

/// <summary>
/// Plays one of the character's random clips once the time set by InitTime is reached, then goes
/// back to idle.
/// </summary>
public class CharacterAnimation : MonoBehaviour
{
    public float interval = 5.0f;

    private Character m_character;
    private AnimationClip m_clip;
    private float m_time;

    private void Awake()
    {
        m_character = GetComponent<Character>();
    }

    public void InitTime(float seconds)
    {
        m_time = Time.time + seconds;
    }

    public bool IsReachedTime()
    {
        return m_clip == null && Time.time >= m_time;
    }

    public bool IsPlayAnim()
    {
        return m_clip != null;
    }

    public void PlayAnim()
    {
        // Without clips only the deadline moves, so IsReachedTime stays false for another
        // interval.
        if (m_character.rndClips == null || m_character.rndClips.Length == 0)
        {
            InitTime(interval);
            return;
        }

        m_clip = m_character.rndClips[Random.Range(0, m_character.rndClips.Length)];
        animation.CrossFade(m_clip.name, 0.3f);
    }

    public void Stop()
    {
        m_clip = null;
        InitTime(interval);
    }

    private void Update()
    {
        if (m_clip != null && !animation.IsPlaying(m_clip.name))
        {
            Stop();
            if (m_character.charState == Character.CharState.CS_ANIM)
                m_character.SetAnimState(Character.CharAnimState.CAS_IDLE);
        }
    }
}
