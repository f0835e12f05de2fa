/*
 * Buys hearts with in-game money on click: when the balance covers the price, it deducts the
 * price, adds heartCount hearts and tells the store; otherwise it opens the not-enough-money
 * popup.
 */
using UnityEngine;

public class GuiBayHeartButton : MonoBehaviour
{
    // public fields
    public int price;
    public int heartCount;

    #region Monobehaviour methods


    private void OnClick()
    {
        // A balance exactly equal to the price is enough.
        if (Singleton<MoneyBar>.Instance.money >= price)
        {
            Singleton<MoneyBar>.Instance.cashMoney(price);
            Singleton<HeartButton>.Instance.AddHearts(heartCount);
            Singleton<StoreController>.Instance.NotifyBoughtHeart();
        }
        else
        {
            Singleton<InputController>.Instance.guiPopupWindow.ShowWindow(GuiPopupWindow.WindowType.PWT_MONEY);
        }
    }

    #endregion
}
