/*
 * Plays the character's sounds on its single AudioSource. Play loads the clip and volume onto that
 * source and passes it to the AudioSystem singleton, so each sound replaces the source's previous
 * clip. Hit, die and wake-up each pick a random clip at full volume, and only hits can ask for a
 * random pitch.
 */
using UnityEngine;

/// <summary>
/// Hit, die and wake-up sounds of the character, played on its AudioSource through AudioSystem.
/// </summary>
public class CharacterAudio : MonoBehaviour
{
    public AudioClip[] hitClips;
    public AudioClip[] dieClips;
    public AudioClip[] wakeUpClips;

    private AudioSource m_source;

    private void Awake()
    {
        m_source = GetComponent<AudioSource>();
    }

    public void Play(AudioClip clip, bool isRandomPitch, float volume)
    {
        if (clip == null)
            return;
        m_source.clip = clip;
        m_source.volume = volume;
        Singleton<AudioSystem>.Instance.Play(m_source, isRandomPitch);
    }

    public void PlayHit(bool isRandomPitch)
    {
        PlayRandom(hitClips, isRandomPitch);
    }

    public void PlayDie()
    {
        PlayRandom(dieClips, false);
    }

    public void PlayWakeUp()
    {
        PlayRandom(wakeUpClips, false);
    }

    private void PlayRandom(AudioClip[] clips, bool isRandomPitch)
    {
        // A null or empty array plays nothing.
        if (clips != null && clips.Length > 0)
            Play(clips[Random.Range(0, clips.Length)], isRandomPitch, 1.0f);
    }
}
