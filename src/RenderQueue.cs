/*
 * Sets a material render queue on Awake. It uses the first one present of rendererObject, this
 * object's renderer, or its particle system's renderer.
 */
using UnityEngine;

public class RenderQueue : MonoBehaviour
{
    public Renderer rendererObject;
    public int queueIndex;
    
	// Use this for initialization
	void Awake () 
	{
        if (this.rendererObject != null)
        {
            this.rendererObject.material.renderQueue = queueIndex;
        }
        else if (renderer != null)
        {
            renderer.material.renderQueue = queueIndex;
        }
        else if (particleSystem != null)
        {
            particleSystem.renderer.material.renderQueue = queueIndex;
        }
	}
}
