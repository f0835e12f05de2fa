using UnityEngine;

/// <summary>
/// Popup shown while coins are being bought.
/// </summary>
public class GuiPopupBuyMoneyWindow : GuiPopupWindow
{
}
