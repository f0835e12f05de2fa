/*
 * Holds the player's money, loaded from PlayerPrefs under "PlayerMoney" with a default of 1000 and
 * saved on destroy, and a session total of earnings that starts at zero. Money is shown with a "$"
 * suffix. Earnings go through AddMoney or AddMoneyWithoutCheck, spending through cashMoney, and
 * the shop button is shown or hidden after a short delay.
 */
using UnityEngine;

public class MoneyBar : Singleton<MoneyBar>
{
    public int money
    {
		get { return m_money; }
    }
    
	public int moneyEarned
	{
		get { return m_moneyEarned; }
		set { m_moneyEarned = value; }
	}

    private void Start()
    {
        m_money       = PlayerPrefs.GetInt("PlayerMoney", 1000);
        m_moneyEarned = 0;
        
		UpdateLabel();

        enabled = false;
    }

    public void AddMoney(int count, bool checkZeroStrength = true)
    {
        // Income is dropped while the current character has zero strength, unless
        // checkZeroStrength is false; AddMoney(10) at zero strength changes nothing.
        if (!CharacterChangeController.Instance.CurrentCharacter.IsZeroStrength || !checkZeroStrength)
        {
            m_money       += count;
            m_moneyEarned += count;

            UpdateLabel();
        }
    }

    public void AddMoneyWithoutCheck(int count)
    {
		m_money       += count;
        m_moneyEarned += count;

        UpdateLabel();
    }

    public void cashMoney(int count)
    {
        m_money -= count;

        // Spending clamps at zero: with 50, cashMoney(80) leaves 0.
        if (m_money < 0)
        {
            m_money = 0;
        }

        UpdateLabel();
    }

    void UpdateLabel()
    {
        lable.text = m_money.ToString() + "$";
    }
    
    void ShowStore()
    {
        if (clickEnabled)
        {
            StoreController.Instance.ShowStore(string.Empty, string.Empty);
        }
    }

    public void ShowShopButton(bool show)
    {
        if (show)
        {
            // Invoke finds the method by its name string, so renaming ShowShopBtn or HideShopBtn
            // stops these calls.
            Invoke("ShowShopBtn", 0.1f);
        }
        else
        {
            Invoke("HideShopBtn", 0.1f);
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("PlayerMoney", m_money);
    }

    public void OnDestroy()
    {
        Save();
    }

    private void ShowShopBtn()
    {
        button.gameObject.SetActive(true);
    }

    private void HideShopBtn()
    {
        button.gameObject.SetActive(false);
    }
    
    private int m_money;
    private int m_moneyEarned;
    
    public UILabel       lable;
    public UIImageButton button;
    public GameObject    store;

    [HideInInspector]
    public bool clickEnabled = true;
}
