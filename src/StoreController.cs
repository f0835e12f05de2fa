using UnityEngine;

/// <summary>
/// Opens and closes the store window on a tab, and locks its buy buttons while the store is
/// disabled. While the store is open the scene ignores input.
/// </summary>
public class StoreController : Singleton<StoreController>
{
    public event System.Action OnShowStore;

    public GameObject m_storeWindow;
    public GuiTabController weaponTabController;

    public Vector3 scaleCaption = Vector3.one;
    public Vector3 posCaption;
    public GuiBayButton.TypeWord typeWordCaption;
    public Vector3 scalePrice = Vector3.one;
    public Vector3 priceRelPosition;

    private bool m_isEnabledStore = true;

    public void ShowStore(string tabName, string itemName)
    {
        m_storeWindow.SetActive(true);
        weaponTabController.SelectTab(tabName);
        // Buttons that woke up with the window take the current lock state.
        SetEnabledStore(m_isEnabledStore);

        InputController.Instance.isFocus = true;
        Singleton<MoneyBar>.Instance.ShowShopButton(false);
        Singleton<MoceanController>.Instance.ShowWhenOpenStore();
        Singleton<FlurryController>.Instance.OpenStore();

        if (OnShowStore != null)
            OnShowStore();
        if (GuiEventer.OnShowStore != null)
            GuiEventer.OnShowStore();
    }

    /// <summary>
    /// Does nothing while the store is closed. isShowShopButton brings the money bar's shop button
    /// back.
    /// </summary>
    public void HideStore(bool isShowShopButton)
    {
        if (!m_storeWindow.activeSelf)
            return;

        m_storeWindow.SetActive(false);
        InputController.Instance.isFocus = false;
        Singleton<MoceanController>.Instance.ShowWhenCloseStore();
        if (isShowShopButton)
            Singleton<MoneyBar>.Instance.ShowShopButton(true);
    }

    public void SetEnabledStore(bool isEnabled)
    {
        m_isEnabledStore = isEnabled;
        foreach (GuiBayButton button in m_storeWindow.GetComponentsInChildren<GuiBayButton>(true))
            button.SetEnabled(isEnabled);
    }

    /// <summary>
    /// The store closes after a heart is bought, so the heart button can be used at once.
    /// </summary>
    public void NotifyBoughtHeart()
    {
        HideStore(true);
    }

    private void CloseStore()
    {
        HideStore(true);
    }
}
