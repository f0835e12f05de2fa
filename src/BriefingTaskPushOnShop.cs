/*
 * Tutorial step completed when the store opens. It enables money-bar clicks after a 0.2-second
 * delay and listens for StoreController.OnShowStore, then selects tab m_tabName and completes.
 * These overrides skip the base hooks, so colliders change only through the explicit
 * SetEnableColliders(false) after Complete.
 */
using UnityEngine;

public class BriefingTaskPushOnShop : BriefingTask
{
    #region Fields

    public string m_tabName;

    #endregion Fields

    #region Methods

    public override void OnTaskEnable()
    {
        Invoke("EnableStoreButton", 0.2F);
        StoreController.Instance.OnShowStore += OnShowStore;
    }

    public override void OnTaskDisable()
    {
        MoneyBar.Instance.clickEnabled = false;
        StoreController.Instance.OnShowStore -= OnShowStore;
    }

    private void OnShowStore()
    {
        StoreController.Instance.weaponTabController.SelectTab(m_tabName);
        Complete();
        SetEnableColliders(false);
        MoneyBar.Instance.clickEnabled = false;
    }
    private void EnableStoreButton() {
        MoneyBar.Instance.clickEnabled = true;
    }
    #endregion Methods
}
