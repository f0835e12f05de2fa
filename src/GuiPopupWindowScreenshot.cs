using UnityEngine;

/// <summary>
/// Popup that tells a screenshot was saved.
/// </summary>
public class GuiPopupWindowScreenshot : GuiPopupWindow
{
    public void ShowWindow()
    {
        Open();
    }
}
