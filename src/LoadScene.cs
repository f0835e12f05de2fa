/*
 * Loads sceneName 0.2 seconds after Start, through Invoke.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    public string sceneName;

	// Use this for initialization
	void Start () 
	{
        Invoke("Load", 0.2f);
	}

    void Load()
    {
        Application.LoadLevel(sceneName);
    }
}
