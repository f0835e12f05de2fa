/*
 * Drags a joint-driven object with iTween toward a screen or world point, clamped inside limits
 * taken from the four ScreenColliders bodies. Start finds the Joint and subscribes to
 * EventManager.OnLoadedScreenColliders, whose handler unsubscribes itself and computes the limits.
 * Until that event fires, every limit is zero and all drags clamp to x 0, y 0. Assigning
 * ConnectedBody attaches a rigidbody to the joint with its mass set to 20. Clearing it puts back
 * the mass that was saved.
 */
using UnityEngine;
using System.Collections;

public class JointObject : MonoBehaviour
{
    [HideInInspector]
    public Joint jointDrag;

    public float time = 100f;
    Vector4 m_limitPosLeftJointObject;
    Vector3 m_limitPosRightJointObject;
    Vector3 m_limitPosTopJointObject;
    Vector3 m_limitPosBottomJointObject;
    private Rigidbody m_connectedBody;
    private System.Collections.Hashtable m_argMoveJointObject = new System.Collections.Hashtable();
    private float m_sourceMassBody;

    public Rigidbody ConnectedBody
    {
        get { return m_connectedBody; }
        set
        {
            // Clearing restores the mass recorded when the current body was attached, then
            // detaches it from the joint.
            if (value == null)
            {
                if (m_connectedBody != null)
                {
                    m_connectedBody.mass = this.m_sourceMassBody;
                    m_connectedBody = null;
                }

                jointDrag.connectedBody = m_connectedBody;
            }
            else
            {
                m_connectedBody = value;
                m_sourceMassBody = m_connectedBody.mass;
                m_connectedBody.mass = 20f;

                jointDrag.connectedBody = m_connectedBody;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        this.m_argMoveJointObject["easytype"] = iTween.EaseType.linear;
        jointDrag = GetComponent<Joint>();
        // The limits come from ScreenColliders only once this event fires, and the handler removes
        // itself, so they are computed a single time.
        EventManager.OnLoadedScreenColliders += this.OnLoadedScreenColliders;
    }

    private void OnLoadedScreenColliders()
    {
        EventManager.OnLoadedScreenColliders -= this.OnLoadedScreenColliders;
        this.InitFromScreenColliders();
    }

    public void SetEasyType(iTween.EaseType type)
    {
        this.m_argMoveJointObject["easytype"] = type;
    }

    public void Drag(Vector3 screenPosition)
    {
        // Uses the camera's local z as the depth for the screen-to-world conversion, and
        // DragToWorldPosition then keeps this object's own z.
        Vector3 worldPoint = Camera.main.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, Camera.main.transform.localPosition.z));
        this.DragToWorldPosition(worldPoint);
    }

    public void DragToWorldPosition(Vector3 worldPosition)
    {
        // Keeping the current depth means the drag only moves the object in x and y.
        worldPosition.z = transform.position.z;
       
        // The left limit caps x from above and the right limit from below. For example, with left
        // 4 and right -4, x of 6 becomes 4 and x of -5 becomes -4.
        if (worldPosition.x > this.m_limitPosLeftJointObject.x)
        {
            worldPosition.x = this.m_limitPosLeftJointObject.x;
        }
        else if (worldPosition.x < this.m_limitPosRightJointObject.x)
        {
            worldPosition.x = this.m_limitPosRightJointObject.x;
        }

        // In the same way, top caps y from above and bottom caps it from below.
        if (worldPosition.y > this.m_limitPosTopJointObject.y)
        {
            worldPosition.y = this.m_limitPosTopJointObject.y;
        }
        else if (worldPosition.y < this.m_limitPosBottomJointObject.y)
        {
            worldPosition.y = this.m_limitPosBottomJointObject.y;
        }
        this.m_argMoveJointObject["position"] = worldPosition;
        // The move time scales with frame length; for example, time 100 at 0.02 seconds per frame
        // gives 2.
        this.m_argMoveJointObject["time"] = this.time * Time.deltaTime;
        iTween.MoveUpdate(this.gameObject, this.m_argMoveJointObject);
    }

    /// <summary>
    /// Left and top take bounds.min minus 0.1 on their clamped axis. Right and bottom take
    /// bounds.max plus 0.1.
    /// </summary>
    public void InitFromScreenColliders()
    {
        ScreenColliders colliders = Singleton<ScreenColliders>.Instance;
        float marginOffset = 0.1f;
        this.m_limitPosLeftJointObject = colliders.bodyLeft.collider.bounds.min;
        this.m_limitPosLeftJointObject.x -= marginOffset;

        this.m_limitPosRightJointObject = colliders.bodyRight.collider.bounds.max;
        this.m_limitPosRightJointObject.x += marginOffset;

        this.m_limitPosTopJointObject = colliders.bodyTop.collider.bounds.min;
        this.m_limitPosTopJointObject.y -= marginOffset;

        this.m_limitPosBottomJointObject = colliders.bodyBottom.collider.bounds.max;
        this.m_limitPosBottomJointObject.y += marginOffset;
    }

}
