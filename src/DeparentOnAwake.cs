/*
 * On Awake, moves the object to the scene root and then removes this component.
 */
using UnityEngine;

public class DeparentOnAwake : MonoBehaviour
{
    void Awake()
    {
        transform.parent = null;
        Destroy(this);
    }
}
