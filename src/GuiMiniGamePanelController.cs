using UnityEngine;

/// <summary>
/// Shows and hides the mini-game panel. During the tutorial its locked buttons (m_buttons) keep their
/// colliders but send no message.
/// </summary>
public class GuiMiniGamePanelController : MonoBehaviour
{
    public GameObject m_panel;
    public UIButtonMessage[] m_buttons;

    public void Show()
    {
        m_panel.SetActive(true);
        if (GuiEventer.OnShwoMiniGamePanel != null)
            GuiEventer.OnShwoMiniGamePanel();
    }

    public void Hide()
    {
        m_panel.SetActive(false);
    }

    public void SetDisableInBriefing(bool isDisable)
    {
        foreach (UIButtonMessage button in m_buttons)
            button.enabled = !isDisable;
    }
}
