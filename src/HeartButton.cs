/*
 * Keeps a heart count stored in PlayerPrefs under "PlayerHearts", shows it on a label and saves it
 * when the object is destroyed. A click spends one heart to restore the current character's full
 * strength, and opens the store when no hearts are left. Other code adds or removes hearts, blocks
 * clicks through clickEnabled and can listen through OnPush.
 */
using UnityEngine;

public class HeartButton : Singleton<HeartButton>
{
    public delegate void OnPushEvent();

    public OnPushEvent OnPush;
    public  int HeartCount
    {
        get { return m_heartCount; }
    }

    private void Awake()
    {
        m_buttonSound = GetComponent<UIButtonSound>();
        m_button      = GetComponent<UIButton>();
        m_buttonScale = GetComponent<UIButtonScale>();
    }

    private void Start()
    {
        // The saved count defaults to 2 on first run.
        m_heartCount = PlayerPrefs.GetInt("PlayerHearts", 2);
		
		// Until the briefing has happened, the saved value is overridden and the player starts
		// with exactly 2 hearts.
		if(!BriefingController.Instance.wasBriefing)
		{ m_heartCount = 2;
		}
		
        UpdateLabel();
    }

    public void Show()
    {
        lable.enabled      = true;
        background.enabled = true;
    }

    /// <summary>
    /// Only the sound and scale feedback are toggled; clicks are still handled unless clickEnabled
    /// is false.
    /// </summary>
    public void SetEnabled(bool enabledButton)
    {
        m_buttonSound.enabled = enabledButton;
        m_buttonScale.enabled = enabledButton;
    }

    void UpdateLabel()
    {
        string text = string.Empty;

        // Counts above 99 are capped in the text only, so 100 shows "99+" while the stored count
        // stays 100.
        if (m_heartCount > 99)
        {
            text = "99+";
        }
        else
        {
            text = m_heartCount.ToString();
        }

        lable.text = text;
    }

    public void AddHearts(int count)
    {
        m_heartCount += count;
		
        UpdateLabel();
    }

    public void RemoveHearts(int count)
    {
        m_heartCount -= count;

        // The count never goes below zero: with 1 heart, RemoveHearts(3) leaves 0.
        if (m_heartCount < 0)
        {
            m_heartCount = 0;
        }

        UpdateLabel();
    }

    void OnClick()
    {
        if (clickEnabled)
        {
            if (m_heartCount > 0)
            {
				// With strength at 75 percent or more the click does nothing, so no heart is
				// spent.
				if(CharacterChangeController.Instance.CurrentCharacter.percentStrength < 75)
				{
                	RemoveHearts(1);
                	CharacterChangeController.Instance.CurrentCharacter.ReestablishAllStrength();

                	// OnPush is null when nobody has subscribed.
                	if (OnPush != null)
                	{
                    	OnPush();
                	}
				}
            }
            else
            {
                StoreController.Instance.ShowStore("HeartsButton", string.Empty);
            }
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt("PlayerHearts", m_heartCount);
    }

    public void OnDestroy()
    {
        Save();
    }

    private int           m_heartCount = 0;
    private UIButtonSound m_buttonSound;
    private UIButton      m_button;
    private UIButtonScale m_buttonScale;

    public UILabel   lable;
    public UISprite  background;

    [HideInInspector]
    public bool      clickEnabled = true;
    [HideInInspector] 
	public bool 	 isResteblishCharacterAndCheckPercent = true;
};
