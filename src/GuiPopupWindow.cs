using UnityEngine;

/// <summary>
/// Popup window. While it is open InputController.isFocus is set, so the scene ignores input; closing
/// it over the open store keeps the scene locked.
/// </summary>
public class GuiPopupWindow : MonoBehaviour
{
    public enum WindowType
    {
        PWT_MONEY,
    }

    public GameObject m_window;
    public UILabel m_messageLabel;

    public void ShowWindow(WindowType type)
    {
        ShowWindow(type, string.Empty);
    }

    public void ShowWindow(WindowType type, string message)
    {
        if (m_messageLabel != null && message != string.Empty)
            m_messageLabel.text = message;
        Open();
    }

    public void CloseWindow()
    {
        m_window.SetActive(false);
        InputController.Instance.isFocus = StoreController.Instance.isShowed;
    }

    protected void Open()
    {
        m_window.SetActive(true);
        InputController.Instance.isFocus = true;
        if (GuiEventer.OnShowPopupWindow != null)
            GuiEventer.OnShowPopupWindow(m_window);
    }
}
