using UnityEngine;

/// <summary>
/// In-app money button. A click opens the Tapjoy offer wall. A purchase callback closes the
/// buy-money popup and, on success, grants m_moneyCount coins and optionally turns ads off.
/// </summary>
public class GuiInAppButton : MonoBehaviour
{
    public int m_productIndex;
    public int m_moneyCount;
    public bool m_isDisableAds;
    public GuiPopupBuyMoneyWindow m_popupBuyMoneyWindow;
    
    private void OnClick()
    {
        Singleton<TapjoyController>.Instance.ShowOfferWall();
    }

    #region Monobehaviour methods

    private void OnPurchaseCallback(string id, bool isSuccessful)
    {
        // The popup closes whether or not the purchase succeeded.
        m_popupBuyMoneyWindow.CloseWindow();
        if (isSuccessful)
        {
            Purchase();
        }
    }

    #endregion

    public void Purchase()
    {
        Singleton<MoneyBar>.Instance.AddMoney(m_moneyCount, false);
        if (m_isDisableAds)
        {
            // The ads flag is only ever turned off here, never back on.
            Singleton<SaveController>.Instance.IsEnableAds = false;
        }
    }
}
