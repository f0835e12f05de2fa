/*
 * Base class for store item buttons. Init finds the "Caption" and "Price" child labels, applies
 * the store's caption layout and casing, and restores the bought flag from PlayerPrefs. Setting
 * isBought rewrites both labels and, when the item is bought, stores a 1 under the item's name; it
 * then calls the virtual OnChangeState hook. ViewCalculateScale sets and shrinks the preview
 * sprite and refreshes the labels, this time with a "$" after the price.
 */
using System;
using UnityEngine;

public class GuiBayButton : MonoBehaviour
{
    /// <summary>
    /// Casing applied to captions: all lower, all upper, or converted by Utils.ConvertCapitalWord.
    /// </summary>
    public enum TypeWord
    {
        TW_LOWER,
        TW_UPPER,
        TW_CAPITAL,
    }
    // public fields
    public string name;
    /// <summary>
    /// Percentage used by ViewCalculateScale to shrink the preview sprite; zero leaves it at its
    /// pixel-perfect size.
    /// </summary>
    public float scale;
    public string price = "0";
    public TypeWord typeWord;
    #region private fields

    private UILabel labelCaption;
    private UILabel labelPrice;
    private bool m_isBought;

    #endregion

    #region public fields


    public bool m_isFree;

    #endregion

    #region private fields

    /// <summary>
    /// Stays false until Init finishes, so SetEnabled calls made before Init are ignored.
    /// </summary>
    private bool m_isEnabled;
    #endregion

    #region properties

    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set
        {
            m_isEnabled = value;
        }
    }

    #region protected methods

    public bool isBought
    {
        get
        {
            return m_isBought;
        }
        // The caption and price labels are null-checked, so the flag can be set before Init has
        // found them.
        set
        {
            m_isBought = value;
            if (m_isBought)
            {
                // Example: name "Hat" becomes "HAT" for TW_UPPER, "hat" for TW_LOWER, or whatever
                // ConvertCapitalWord returns for "hat" for TW_CAPITAL.
                string str = name.ToLower();
                switch (typeWord)
                {
                    case TypeWord.TW_UPPER:
                        {
                            str = str.ToUpper();
                            break;
                        }
                    case TypeWord.TW_LOWER:
                        {
                            str = str.ToLower();
                            break;
                        }
                    case TypeWord.TW_CAPITAL:
                        {
                            str = Utils.ConvertCapitalWord(str);
                            break;
                        }
                }
                if (labelCaption != null)
                {
                    labelCaption.text = str;
                }

                if (labelPrice != null)
                {
                    labelPrice.text = string.Empty;
                }
                // Only a purchase is saved; setting false does not clear the stored 1, so Init
                // reads the item as bought again next time.
                PlayerPrefs.SetInt(name, 1);
            }
            else
            {
                if (labelCaption != null)
                {
                    // Example: for name "Hat" this gives "buy hat" for TW_LOWER and "BUY HAT" for
                    // TW_UPPER. TW_CAPITAL passes the raw name, not its lowercase form, to
                    // ConvertCapitalWord.
                    string str = "Buy " + name.ToLower();
                    switch (typeWord)
                    {
                        case TypeWord.TW_UPPER:
                            {
                                str = str.ToUpper();
                                break;
                            }
                        case TypeWord.TW_LOWER:
                            {
                                str = str.ToLower();
                                break;
                            }
                        case TypeWord.TW_CAPITAL:
                            {
                                str = "Buy " + Utils.ConvertCapitalWord(name);
                                break;
                            }
                    }
                    labelCaption.text = str;
                }

                if (labelPrice != null)
                {
                    // The price is shown as given here, without the "$" that ViewCalculateScale
                    // adds.
                    labelPrice.text = price;
                }
            }

            OnChangeState(m_isBought);
        }
    }

    /// <summary>
    /// Both "Caption" and "Price" children are used without null checks, so each button needs both.
    /// Setting enabled to true lets a subclass's Update run once after Init.
    /// </summary>
    protected void Init(string price, Vector3 scalePrice, Vector3 pricePosition)
    {
        enabled = true;
        this.price = price;

        GameObject child = Utils.GetChildByName(this.gameObject, "Caption", true, true);
        labelCaption = child.GetComponent<UILabel>();
     
        child.transform.localScale = Singleton<StoreController>.Instance.scaleCaption;

        child = Utils.GetChildByName(this.gameObject, "Price", true, true);
        labelPrice = child.GetComponent<UILabel>();
        labelPrice.depth = 4;
        // The item's name is the PlayerPrefs key, so two buttons with the same name share one
        // bought flag.
        int savedBought = PlayerPrefs.GetInt(name, 0);
        if (m_isFree) 
        {
            savedBought = 1;
        }
        child.transform.localScale = scalePrice;
        child.transform.localPosition = pricePosition; 
        labelCaption.transform.localPosition = Singleton<StoreController>.Instance.posCaption;

        // The casing comes from the store before isBought is assigned, so the first captions
        // already use the store's casing.
        typeWord = Singleton<StoreController>.Instance.typeWordCaption;

        isBought = savedBought != 0;

        IsEnabled = true;
    }

    #endregion

    protected void ViewCalculateScale(string spriteName)
    {
        UISprite viewSprite = null;
        GameObject view = Utils.GetChildByName(gameObject, "View", true, true);
        if (view != null)
            viewSprite = view.GetComponent<UISprite>();


        if (viewSprite)
        {
            viewSprite.spriteName = spriteName;
            viewSprite.MakePixelPerfect();
            // Each axis shrinks by its side value times scale percent. For a square sprite both
            // sides stay 100, so with scale 10 each axis loses 100 × 10 × 0.01 = 10 units. For a
            // non-square sprite, Utils.RelPrecent adds an amount to one of the sides first.
            if (scale != 0)
            {
                Vector2 bagScale = viewSprite.transform.localScale;

                float sideHeight = 100f;
                float sideWidth = 100f;
                if (bagScale.x > bagScale.y)
                {
                    sideHeight += Utils.RelPrecent(bagScale.y, bagScale.x);
                }
                else if (bagScale.x < bagScale.y)
                {
                    sideWidth += Utils.RelPrecent(bagScale.x, bagScale.y);
                }

                bagScale.x -= sideHeight * scale * 0.01f;
                bagScale.y -= sideWidth * scale * 0.01f;
                viewSprite.transform.localScale = bagScale;
            }
        }


        view = Utils.GetChildByName(gameObject, "Caption", true, true);
        if (view != null)
        {
            UILabel labelCaption = view.GetComponent<UILabel>();
            if (labelCaption != null)
            {
                // Labels are rebuilt here as well as in isBought. The unbought caption starts from
                // lowercase "buy", which TW_UPPER and TW_LOWER then recase.
                string firstCaption = name;
                string secondCaption = "buy " + name;
                switch(typeWord)
                {
                    case TypeWord.TW_UPPER:
                        {
                            firstCaption = firstCaption.ToUpper();
                            secondCaption = secondCaption.ToUpper();
                            break;
                        }
                    case TypeWord.TW_LOWER:
                        {
                            firstCaption = firstCaption.ToLower();
                            secondCaption = secondCaption.ToLower();
                            break;
                        }
                    case TypeWord.TW_CAPITAL:
                        {
                            firstCaption = Utils.ConvertCapitalWord(name);
                            secondCaption = "Buy " + Utils.ConvertCapitalWord(name);
                            break;
                        }
                }


                if (isBought)
                {
                    labelCaption.text = firstCaption;
                }
                else
                {
                    labelCaption.text = secondCaption;
                }
            }
        }


        view = Utils.GetChildByName(gameObject, "Price", true, true);
        if (view != null)
        {
            UILabel labelPrice = view.GetComponent<UILabel>();
            if (labelPrice != null)
            {
                if (!isBought)
                {
                    labelPrice.text = price + "$";
                }
                else
                {
                    labelPrice.text = string.Empty;
                }
            }
        }
    }

    // public methods
    public virtual void OnChangeState(bool isBought)
    {
    }

    /// <summary>
    /// Only the collider is switched; the component's own IsEnabled flag is left unchanged.
    /// </summary>
    public void SetEnabled(bool val)
    {
        if (IsEnabled && collider != null)
        {
            collider.enabled = val;
        }
    }

    #endregion
}
