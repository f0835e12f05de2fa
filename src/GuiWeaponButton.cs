/*
 * Shows a weapon's price on a store button, charges it once through the shared money bar and
 * equips the weapon by name whenever the button is clicked while owned; without enough money a
 * click opens the money popup instead.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GuiWeaponButton : GuiBayButton 
{
    public Weapon weapon;
	public int realPrice;
	
	private void Awake()
	{
		Init(weapon.price.ToString(), StoreController.Instance.scalePrice,StoreController.Instance.priceRelPosition);
		realPrice = weapon.price;
	}
	
    void Update()
    {
        if (weapon != null) ViewCalculateScale(weapon.name);
        // Disabling right away makes this view scaling run on a single frame only.
        enabled = false;
    }

    void OnClick()
    {
        if (!isBought)
        {
			if (MoneyBar.Instance.money >= realPrice)
			{
            	isBought = true;
            	MoneyBar.Instance.cashMoney(realPrice);
			}
			else
			{
				InputController.Instance.guiPopupWindow.ShowWindow(GuiPopupWindow.WindowType.PWT_MONEY, string.Empty);
			}
        }
		
        // Checked after the purchase branch, so a click that just bought the weapon also equips it
        // at once.
        if (isBought)
        {
            WeaponController.Instance.SetWeapon(weapon.name);
        }
    }
};
