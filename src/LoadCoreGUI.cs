/*
 * On Awake, parents each listed object under the UICamera-tagged object if it is on guiLayer, or
 * to the scene root otherwise. It then destroys its own GameObject.
 */
using UnityEngine;

public class LoadCoreGUI : MonoBehaviour 
{
    public GameObject[] objects;
    public int guiLayer;

    void Awake()
    {
        GameObject uiCamera = GameObject.FindGameObjectWithTag("UICamera");
        foreach (GameObject obj in this.objects)
        {
            if (obj.layer == guiLayer)
            {
                obj.transform.parent = uiCamera.transform;
            }
            else
            {
                obj.transform.parent = null;
            }
        }
        Destroy(this.gameObject);
    }
}
