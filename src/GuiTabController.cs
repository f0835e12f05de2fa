using UnityEngine;

/// <summary>
/// Tabs of the store: each tab button shows its own panel and hides the others.
/// </summary>
public class GuiTabController : MonoBehaviour
{
    public GameObject[] m_tabButtons;
    public GameObject[] m_tabPanels;

    /// <summary>
    /// An empty or unknown name keeps the current tab.
    /// </summary>
    public void SelectTab(string name)
    {
        int index = System.Array.FindIndex(m_tabButtons, (b) => b.name == name);
        if (index < 0)
            return;

        for (int i = 0; i < m_tabPanels.Length; ++i)
            m_tabPanels[i].SetActive(i == index);
    }

    private void OnTabClick(GameObject button)
    {
        SelectTab(button.name);
    }
}
