/*
 * Tutorial step completed by pressing m_button. The press is wired by adding a UIButtonMessage
 * that targets OnPushButton, and the component is removed again on disable. While active, the step
 * hides an optional label and can force the button's collider on; disable restores both.
 */
using UnityEngine;

public class BriefingTaskPushButton : BriefingTask
{
    #region Fields

    public GameObject m_button;
    public bool m_isShowStoreWhenComplete;
    public bool m_isHideStoreWhenComplete;
    public UILabel m_hideLebel;
    public bool m_isAutoEnableButton= false;

    private UIButtonMessage m_buttonMessage;

    #endregion Fields

    #region Methods

    public override void OnTaskEnable()
    {
        base.OnTaskEnable();
        m_buttonMessage = m_button.AddComponent<UIButtonMessage>();
        m_buttonMessage.functionName = "OnPushButton";
        m_buttonMessage.target = gameObject;

        if (m_hideLebel != null)
        {
            m_hideLebel.enabled = false;
        }

        // When enabled, the button's collider is forced on here, overriding whatever the base
        // collider pass did to it.
        if (m_isAutoEnableButton)
            m_button.collider.enabled = true;
    }

    public override void OnTaskDisable()
    {
        base.OnTaskDisable();
        Destroy(m_buttonMessage);

        if (m_hideLebel != null)
        {
            m_hideLebel.enabled = true;
        }

        if (m_isAutoEnableButton)
            m_button.collider.enabled = false;
    }

    private void OnPushButton()
    {
        if (enabled)
        {
            // Hide takes precedence: with both flags set, only HideStore runs.
            if (m_isHideStoreWhenComplete)
            {
                StoreController.Instance.HideStore(true);
            }
            else if (m_isShowStoreWhenComplete)
            {
                StoreController.Instance.ShowStore(string.Empty, string.Empty);
            }

            Complete();
        }
    }

    #endregion Methods
}
