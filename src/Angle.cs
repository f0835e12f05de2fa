/*
 * Each frame measures the direction from this object to the target against the target's right
 * axis, as an angle and a dot product, and draws that axis.
 */
using UnityEngine;

public class Angle : MonoBehaviour 
{
    public GameObject target;

    public float agnle;
    public float dot;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        Vector3 direction = (target.transform.position - transform.position).normalized;
        agnle = Vector3.Angle(direction, target.transform.right);
        // Both vectors are unit length, so dot is the cosine of agnle: 1 at 0 degrees and 0 at 90.
        dot = Vector3.Dot(target.transform.right, direction);
       
	}

    void OnDrawGizmos()
    {
        Gizmos.DrawLine(target.transform.position, target.transform.position + target.transform.right);
    }
}
