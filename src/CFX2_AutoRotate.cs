using UnityEngine;

public class CFX2_AutoRotate : MonoBehaviour
{
    //script for automatic rotation using predefined rotation speed
    public Vector3 speed = new Vector3(0, 40, 0);


	void Start ()
	{
	}

	void Update ()
	{
		// Speed is degrees per second on each axis. The default turns 40 degrees a second around
		// Y.
		transform.Rotate(speed * Time.deltaTime);
	}
}
