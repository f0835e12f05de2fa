/*
 * Store button for a hat or skin prefab. Awake runs the base Init with the real price and the
 * store's price layout. The first Update sizes the preview sprite from the prefab's name and then
 * disables the component. A click buys the item when it is unbought and affordable, and dresses
 * the character in it whenever it is bought.
 */
using UnityEngine;

public class GuiClothesButton : GuiBayButton
{
    public enum ItemType
    {
        HAT,
        SKIN,
    }
    // public fields
    public GameObject itemPrefab;
    public ItemType itemType;
    public int realPrice;

    #region Monobehaviour methods

    private void Awake()
    {
        // Init sets enabled to true, so the Update below runs for at least one frame.
        Init(realPrice.ToString(), Singleton<StoreController>.Instance.scalePrice, Singleton<StoreController>.Instance.priceRelPosition);
    }

    private void Update()
    {
        ViewCalculateScale(itemPrefab.name);
        // Disabling stops Update, so the preview is sized only once.
        enabled = false;
    }

    private void OnClick()
    {
        if (!isBought)
        {
            if (Singleton<MoneyBar>.Instance.money >= realPrice)
            {
                // Setting isBought also stores the purchase in PlayerPrefs and rewrites the labels
                // before the money is deducted.
                isBought = true;
                Singleton<MoneyBar>.Instance.cashMoney(realPrice);
            }
            else
            {
                Singleton<InputController>.Instance.guiPopupWindow.ShowWindow(GuiPopupWindow.WindowType.PWT_MONEY);
            }
        }

        // This check sees the purchase made just above, so buying and dressing happen in the same
        // click.
        if(isBought)
        {
            if (itemType == ItemType.HAT)
            {
                Singleton<ClothesController>.Instance.DressHat(itemPrefab.name);
            }
            else if(itemType == ItemType.SKIN)
            {
                Singleton<ClothesController>.Instance.DressSkin(itemPrefab.name);
            }
        }
    }

    #endregion
}
