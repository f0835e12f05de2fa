using UnityEngine;

/// <summary>
/// Popup of the mini-game, holding its back button.
/// </summary>
public class GuiPopupWindowMiniGame : GuiPopupWindow
{
    public void ShowWindow()
    {
        Open();
    }
}
