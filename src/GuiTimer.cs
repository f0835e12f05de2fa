/*
 * Shows a whole-second count on a UILabel and keeps the number in m_currSecond so AddLable can
 * shift it: a label at 10 given -1 shows 9. Show and Hide switch the whole object on and off.
 */
using UnityEngine;

/// <summary>
/// Countdown label; currSecond is the number shown.
/// </summary>
public class GuiTimer : MonoBehaviour
{
    public UILabel label;

    private int m_currSecond;

    public int currSecond
    {
        get { return m_currSecond; }
    }

    public void SetTimer(int second)
    {
        SetLable(second);
    }

    public void SetLable(int second)
    {
        m_currSecond = second;
        label.text = m_currSecond.ToString();
    }

    public void AddLable(int second)
    {
        SetLable(m_currSecond + second);
    }

    public void Show(int second)
    {
        SetTimer(second);
        Show();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
