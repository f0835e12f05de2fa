using UnityEngine;

/// <summary>
/// Destroys the object either immediately or after fading it out by raising the material's _Cutoff;
/// a material without _Cutoff is not faded.
/// </summary>
public class Destroyer : MonoBehaviour 
{
    public bool isDestroyImmediately = true;
    private float m_cutoff;
    private bool m_isDestroyed;

	// Use this for initialization
	void Awake () 
	{
        // Stays disabled until Destroy starts a fade.
        this.enabled = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
        bool isDestroy = false;
        if (renderer.material.HasProperty("_Cutoff"))
        {
            // The fade lasts about one second, from 0 to 1, and then the object is destroyed.
            this.m_cutoff += Time.deltaTime;
            if (m_cutoff > 1f)
            {
                m_cutoff = 1f;
                isDestroy = true;
            }
            renderer.material.SetFloat("_Cutoff", this.m_cutoff);
        }
        else
        {
            isDestroy = true;
        }
        if (isDestroy)
        {
            Destroy(this.gameObject);
        }
	}

    public void Destroy()
    {
        // Later calls do nothing once the first call has been made.
        if (this.m_isDestroyed == false)
        {
            this.m_isDestroyed = true;
            if (this.isDestroyImmediately)
            {
                Destroy(this.gameObject);
            }
            else
            {
                if (this.enabled == false)
                {
                    this.enabled = true;
                    this.m_cutoff = 0f;
                }
            }
        }
    }
}
