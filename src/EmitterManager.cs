/*
 * Creates a pool of maxCountEmitters copies of the emitter prefab in Awake. On each Play call, it
 * moves the first emitter that has no live particles to the given position and emits once.
 */
using UnityEngine;
using System.Collections.Generic;

public class EmitterManager : Singleton<EmitterManager>
{
    public GameObject emitter;
    public int maxCountEmitters;

    private List<ParticleEmitter> m_emitters = new List<ParticleEmitter>();
	// Use this for initialization
	void Awake () 
	{
        if (this.emitter != null)
        {
            for (int i = 0; i < this.maxCountEmitters; i++)
            {
                ParticleEmitter instance = ((GameObject)GameObject.Instantiate(this.emitter)).GetComponent<ParticleEmitter>();
                m_emitters.Add(instance);
            }
        }
	}

    public void Play(Vector3 position)
    {
        if (this.emitter != null)
        {
            foreach (ParticleEmitter emitter in m_emitters)
            {
                // If every emitter still has particles, the call emits nothing. A zero or negative
                // maxCountEmitters leaves the pool empty.
                if (emitter.particleCount == 0)
                {
                    emitter.transform.position = position;
                    emitter.Emit();
                    break;
                }
            }
        }
    }
}
