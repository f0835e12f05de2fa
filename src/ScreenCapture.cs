/*
 * Runs in edit mode as well. Ticking Capture saves one screenshot to path plus name plus ".png"
 * and clears the flag, so each tick captures once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScreenCapture : MonoBehaviour
{
    public bool Capture;
    public string name;
    public string path;
    public int resWidth = 2048; 
    public int resHeight = 1152;
	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (this.Capture)
        {
            CaptureScreen();
            this.Capture = false;
        }
	}

    private void CaptureScreen()
    {
        Application.CaptureScreenshot(path + name + ".png");
    }
}
