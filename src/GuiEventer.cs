/*
 * Holds static delegate fields that serve as global hooks for GUI events: popup shown, store
 * shown, mini-game panel shown, and entering and leaving a mini-game. Each field is null until
 * something subscribes to it.
 */
using UnityEngine;

public class GuiEventer : MonoBehaviour {
    public delegate void OnShwoPopupWindowDelegate(GameObject gameObject);
    public delegate void OnShowStoreDelegate();
    public delegate void OnShowMiniGamePanelDelegate();
    public delegate void OnToMiniGameDelegate();
    public delegate void OnOutMiniGameDelegate();

    public static OnShwoPopupWindowDelegate OnShowPopupWindow;
    public static OnShowStoreDelegate OnShowStore;
    public static OnShowMiniGamePanelDelegate OnShwoMiniGamePanel;
    public static OnToMiniGameDelegate OnToMiniGame;
    public static OnOutMiniGameDelegate OnOutMiniGame;
}
