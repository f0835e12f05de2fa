/*
 * Base for one tutorial step. Activating its GameObject turns off the colliders under one holder,
 * deactivating it turns on the colliders under another, and Complete deactivates it and advances
 * BriefingController. Subclasses attach their own listeners in the virtual enable/disable hooks
 * and call the base versions to keep the collider handling.
 */
using UnityEngine;

public class BriefingTask : MonoBehaviour
{
    #region Methods

    public Transform m_holderEnableColliders;
    public Transform m_holderDisableColliders;
    public Collider m_ignoreColliderWhenEnable;

    private void OnEnable()
    {
        OnTaskEnable();
    }

    private void OnDisable()
    {
        OnTaskDisable();
    }
    /// <summary>
    /// When destroyed, for example when EndBriefing removes the task parent, both holders get their
    /// colliders turned back on.
    /// </summary>
    private void OnDestroy()
    {
        if(m_holderEnableColliders!=null)
            SetEnableColliders(m_holderEnableColliders, true);
        if (m_holderDisableColliders != null)
            SetEnableColliders(m_holderDisableColliders, true);
    }
    public virtual void OnTaskEnable()
    {
        SetEnableColliders(false);
    }

    public virtual void OnTaskDisable()
    {
        SetEnableColliders(true);
    }

    public void Complete()
    {
        // Deactivating first runs OnDisable and OnTaskDisable, which drop this task's listeners
        // before NextTask activates the next task.
        enabled = false;
        gameObject.SetActive(false);
        BriefingController.Instance.NextTask();
    }

    protected void SetEnableColliders(bool _enable)
    {
        // true selects the enable holder and false the disable holder; a missing holder makes this
        // a no-op.
        Transform holder = m_holderEnableColliders;
        if (!_enable) holder = m_holderDisableColliders;
        if (holder == null) return;
        SetEnableColliders(holder, _enable);
    }
    private void SetEnableColliders(Transform holder, bool _enable)
    {
        // Only grandchildren of the holder are touched: holder, then layer objects, then the
        // objects carrying colliders.
        for (int i = 0; i < holder.childCount; i++)
        {
            Transform layerHolder = holder.GetChild(i);
            for (int j = 0; j < layerHolder.childCount; j++)
            {
                Transform child = layerHolder.GetChild(j);
                if (child.collider != null)
                {
                    // While the disable holder is being switched off, the ignored collider is kept
                    // enabled.
                    if (m_ignoreColliderWhenEnable && child.collider.Equals(m_ignoreColliderWhenEnable) &&
                        !_enable)
                    {
                        child.collider.enabled = true;
                    }
                    else
                    {
                        child.collider.enabled = _enable;
                    }
                }
            }
        }
    }

    #endregion Methods
}
