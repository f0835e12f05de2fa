/*
 * Turns the camera toward a target each frame. If m_followPosition is set, it also eases the
 * camera toward a point one unit short of the target, on the line between them. Start disables the
 * component. Enabling it clears the stop flag and disabling it sets the flag again, and IsStop
 * exposes that flag.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour 
{
    public Transform target;
    public bool m_followPosition;

    private bool stop;
	private Vector3 diffPos;
	private Vector3 targetRotation;
	private Vector3 currentRotation;
	private Vector3 rotationVelocity;
	private Vector3 positionVelocity;
	private Animation anim;
	private float clampYMin = 160f;
	private float clampYMax = 210f;

	private float smoothTime = 0.4f;

    public bool IsStop
    {
        get
        {
            return this.stop;
        }
    }

	void Start () 
	{
        this.enabled = false;
	}

    private void OnEnable()
    {
        this.stop = false;
    }

    private void OnDisable()
    {
        this.stop = true;
    }

	void Update () 
	{
        if (this.target == null)
        {
            return;
        }
        if (this.stop == false)
        {
            Quaternion rotation = Quaternion.LookRotation(this.target.position - transform.position);
            // Slerp with deltaTime times 5 covers a share of the remaining turn each frame, so the
            // camera eases toward the look direction instead of snapping to it.
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, rotation, Time.deltaTime * 5f);
            if (this.m_followPosition)
            {
                Vector3 direction = (this.target.position - transform.position).normalized;
                Vector3 posTarget = this.target.position - direction;
                transform.position = Vector3.SmoothDamp(transform.position, posTarget, ref this.positionVelocity, this.smoothTime);
            }
        }
        else
        {
            this.enabled = false;
        }
	}

}
