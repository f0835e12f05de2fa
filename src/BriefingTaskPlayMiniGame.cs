/*
 * Tutorial step that shows the mini-game panel and adds a UIButtonMessage to m_button so a press
 * calls OnPushButton here. The press lifts the panel's briefing lock, hides the panel and
 * completes. Disabling destroys the added component and hides the panel, so each activation
 * attaches a fresh component.
 */
using UnityEngine;

public class BriefingTaskPlayMiniGame : BriefingTask
{
    #region Fields

    public GameObject m_button;

    public GuiMiniGamePanelController guiMiniGamePanelController;

    private UIButtonMessage m_buttonMessage;

    #endregion Fields

    #region Methods

    public override void OnTaskEnable()
    {
        base.OnTaskEnable();
        m_buttonMessage = m_button.AddComponent<UIButtonMessage>();
        m_buttonMessage.functionName = "OnPushButton";
        m_buttonMessage.target = gameObject;

        guiMiniGamePanelController.Show();
    }

    public override void OnTaskDisable()
    {
        base.OnTaskDisable();
        Destroy(m_buttonMessage);

        guiMiniGamePanelController.Hide();
    }

    private void OnPushButton()
    {
        if (enabled)
        {
            guiMiniGamePanelController.SetDisableInBriefing(false);
            guiMiniGamePanelController.Hide();

            Complete();
        }
    }

    #endregion Methods
}
