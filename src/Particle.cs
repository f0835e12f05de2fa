/*
 * Plays the attached ParticleSystem on Start and destroys the whole GameObject once the system
 * reports it has stopped.
 */
using UnityEngine;

public class Particle : MonoBehaviour 
{
    private ParticleSystem m_particleSystem;

	// Use this for initialization
	void Start () 
	{
        m_particleSystem = GetComponent<ParticleSystem>();
        m_particleSystem.Play();
	}
	
	void FixedUpdate () 
	{
        if (this.m_particleSystem.isStopped)
        {
            Destroy(this.gameObject);
        }
	}
}
