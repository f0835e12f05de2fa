/*
 * Holds inspector references that pair a decal side with a target transform, a model and an
 * offset.
 */
using UnityEngine;

public class DecalTarget : MonoBehaviour 
{
    public DecalSystem.SideDecal sideDecal;

    public Transform target;
    public GameObject model;
    public Vector3 offsetTarget;
    
	// Use this for initialization
	void Start () 
	{
	    
	}
}
