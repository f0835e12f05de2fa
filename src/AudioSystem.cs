/*
 * Plays audio sources, with a small random pitch by default, but only while sound is enabled.
 * Sources passed with isAdd go into a list that Update prunes as they stop playing. The component
 * disables itself once that list is empty, and Play turns it back on. The IsEnabled setter also
 * sets the NGUI sound volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioSystem : Singleton<AudioSystem>
{
    /// <summary>
    /// This starts as false, so Play does nothing until IsEnabled is set to true.
    /// </summary>
    private bool m_isEnabled;
    public bool IsEnabled
    {
        get
        {
            return this.m_isEnabled;
        }
        set
        {
            this.m_isEnabled = value;
            if (this.m_isEnabled == false)
            {
                // NGUI sounds are set to half volume when on and silent when off.
                NGUITools.soundVolume = 0f;
            }
            else
            {
                NGUITools.soundVolume = 0.5f;
            }
        }
    }

    private List<AudioSource> playSources = new List<AudioSource>();

	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (playSources.Count > 0)
        {
            for (int i = 0; i < playSources.Count; i++)
            {
                AudioSource source = playSources[i];
                if (source.isPlaying == false)
                {
                    playSources.Remove(source);
                }
            }
        }
        else
        {
            this.enabled = false;
        }
	}

    public void Play(AudioSource source, bool isRandomPitch = true, bool isAdd = false)
    {
        if (this.m_isEnabled)
        {
            if (isRandomPitch)
            {
                // Pitch varies by up to 3 percent either way; for example, 0.97 plays slightly
                // lower than 1.
                source.pitch = UnityEngine.Random.Range(0.97f, 1.03f);
            }
            else
            {
                source.pitch = 1f;
            }
            source.Play();
            if (isAdd)
            {
                this.playSources.Add(source);
                this.enabled = true;
            }
        }
    }
}
