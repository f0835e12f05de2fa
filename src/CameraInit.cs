/*
 * Holds field of view and clip distances as inspector values only.
 */
using UnityEngine;

public class CameraInit : MonoBehaviour 
{
    public float fieldOfView = 29f;
    public float nearClip = 0.1f;
    public float farClip = 1000f;

}
