/*
 * Builds the in-game interface under the UI root: the game and input controllers, the HUD buttons,
 * the popups, the mini-game panel, the store with its tabs and heart packs, and the service
 * buttons for sharing, recording, promotion and banners. Most parts are wired through component
 * fields and through UIButtonMessage targets that name a function to call on another object.
 * Windows are built active, filled, and only then deactivated. Later steps find earlier objects
 * through Find by the names Make registered, so the order of the blocks matters.
 */
using UnityEngine;

public static partial class Scene
{
    static void BuildGui()
    {
        GameObject game = Make("GameController");
        GameController gameController = Add<GameController>(game);
        GameObject input = Make("InputController");
        InputController inputController = Add<InputController>(input);
        GameObject recognizers = Make("InputRecognizers");
        // Both recognizers use the InputController object as their message target.
        Add<TapRecognizer>(recognizers).EventMessageTarget = input;
        Add<DragRecognizer>(recognizers).EventMessageTarget = input;
        Add<SliderController>(recognizers);
        inputController.m_inputRecognizers = recognizers;

        Transform hud = Make("HUD", s_uiRoot).transform;

        // Weapon choice: one button per weapon in a draggable panel.
        GameObject weaponsPanel = Make("WeaponsPanel", hud);
        Add<UIDraggablePanel>(weaponsPanel);

        GameObject moneyBar = Make("MoneyBar", Make("MoneyBarHolder", hud).transform);
        MoneyBar money = Add<MoneyBar>(moneyBar);
        money.lable = Label("MoneyLabel", moneyBar.transform);
        // The shop button sends ShowStore to the money bar object itself. MoneyBar receives the
        // store window later, once the store has been built.
        UIButtonMessage shop = Button("ShopButton", moneyBar.transform, moneyBar, "ShowStore");
        money.button = Add<UIImageButton>(shop.gameObject);

        GameObject heart = Make("HeartButton", Make("HeartGroup", hud).transform);
        Box(heart, 60f, 60f, 1f);
        Add<UIButtonSound>(heart);
        Add<UIButton>(heart);
        Add<UIButtonScale>(heart);
        HeartButton heartButton = Add<HeartButton>(heart);
        heartButton.lable = Label("HeartLabel", heart.transform);
        heartButton.background = Add<UISprite>(heart);

        Transform modeButtons = Make("ModeButtons", hud).transform;
        GameObject sniper = Make("SniperButton", modeButtons);
        Box(sniper, 60f, 60f, 1f);
        ButtonChangeWeaponMode mode = Add<ButtonChangeWeaponMode>(sniper);
        mode.m_background = Add<UISprite>(sniper);
        mode.m_spriteNameWhenOn = "sniper_on";
        mode.m_spriteNameWhenOff = "sniper_off";

        GuiTimer timer = Add<GuiTimer>(Make("Timer", s_uiRoot));
        timer.label = Add<UILabel>(timer.gameObject);
        gameController.gameTimer = timer;

        // Back screen that fades in and out when the game type changes.
        GameObject back = Make("BackScreen", s_uiRoot);
        Add<UISprite>(back);
        TweenColor tween = Add<TweenColor>(back);
        tween.duration = 0.5f;
        tween.from = new Color(0f, 0f, 0f, 0f);
        tween.to = Color.black;
        // Tween events go to the GameController object, and the screen starts inactive. It goes
        // from transparent black to opaque black over half a second.
        tween.eventReceiver = game;
        back.SetActive(false);
        gameController.backScreenTweenColor = tween;

        // Popups.
        inputController.guiPopupWindow = Popup<GuiPopupWindow>("PopupWindow", "MoneyPopup", "CloseMoneyPopup", "CloseWindow", null, "NOT ENOUGH MONEY");
        // Popup names its label as the popup name plus Label, so the money popup's label is found
        // as PopupWindowLabel.
        inputController.guiPopupWindow.m_messageLabel = Find("PopupWindowLabel").GetComponent<UILabel>();
        // This popup's close button targets the ragdoll MiniGameController made with the
        // controllers, calling OnBack there instead of CloseWindow on the popup. That controller
        // also gets a reference back to the popup.
        GuiPopupWindowMiniGame miniGamePopup = Popup<GuiPopupWindowMiniGame>("MiniGamePopup", "MiniGameWindow", "BackButton", "OnBack", Find("ragdoll"), "RAGDOLL GAME");
        gameController.popupWinodwMiniGame = miniGamePopup;
        Find("ragdoll").GetComponent<MiniGameController>().popupWindow = miniGamePopup;
        GuiPopupBuyMoneyWindow buyMoney = Popup<GuiPopupBuyMoneyWindow>("BuyMoneyPopup", "BuyMoneyWindow", "CloseBuyMoney", "CloseWindow", null, "BUYING COINS");
        GuiPopupWindowScreenshot screenshot = Popup<GuiPopupWindowScreenshot>("ScreenshotPopup", "ScreenshotWindow", "CloseScreenshot", "CloseWindow", null, "SCREENSHOT SAVED");

        // Mini-game panel with the "ragdoll" game button.
        GameObject panelController = Make("MiniGamePanelController", s_uiRoot);
        GuiMiniGamePanelController miniGames = Add<GuiMiniGamePanelController>(panelController);
        miniGames.m_panel = Make("MiniGamePanel", s_uiRoot);
        // The ragdoll button carries two UIButtonMessage components: one calls EnableFallWeapon on
        // the GameController object, and the other calls Hide on the panel controller.
        UIButtonMessage ragdollButton = Button("RagdollButton", miniGames.m_panel.transform, game, "EnableFallWeapon");
        UIButtonMessage hidePanel = Add<UIButtonMessage>(ragdollButton.gameObject);
        hidePanel.target = panelController;
        hidePanel.functionName = "Hide";
        Add<UIImageButton>(ragdollButton.gameObject);
        GuiMiniGameButton miniGameButton = Add<GuiMiniGameButton>(ragdollButton.gameObject);
        // Matches the name of the ragdoll MiniGameController object.
        miniGameButton.miniGameName = "ragdoll";
        miniGameButton.isClosed = false;
        miniGames.m_buttons = new[] { Button("CloseMiniGamePanel", miniGames.m_panel.transform, panelController, "Hide") };
        miniGames.m_panel.SetActive(false);
        UIButtonMessage miniGamesButton = Button("MiniGamesButton", modeButtons, panelController, "Show");

        // These colliders come from the boxes that Button and Box added, so each of these objects
        // must have been given a collider above.
        gameController.kickGameGUIColliders = new Collider[] { shop.collider, heart.collider, sniper.collider, miniGamesButton.collider };
        gameController.kickGameGUIWidgets = new UIWidget[] { money.lable, heartButton.lable };

        // Store: tabs for hats, skins and hearts.
        StoreController store = Controller<StoreController>("StoreController");
        store.m_storeWindow = Make("StoreWindow", s_uiRoot);
        money.store = store.m_storeWindow;
        GuiTabController tabs = Add<GuiTabController>(Make("StoreTabs", store.m_storeWindow.transform));
        string[] tabNames = { "HatsButton", "SkinsButton", "HeartsButton" };
        tabs.m_tabButtons = new GameObject[tabNames.Length];
        tabs.m_tabPanels = new GameObject[tabNames.Length];
        for (int i = 0; i < tabNames.Length; i++)
        {
            tabs.m_tabButtons[i] = Button(tabNames[i], tabs.transform, tabs.gameObject, "OnTabClick").gameObject;
            // Each tab button name becomes a panel name by replacing Button with Panel, so
            // HatsButton gives HatsPanel. The clothes builder and HeartPack later find the panels
            // by these names. Only the first panel starts active.
            tabs.m_tabPanels[i] = Make(tabNames[i].Replace("Button", "Panel"), store.m_storeWindow.transform);
            tabs.m_tabPanels[i].SetActive(i == 0);
        }
        store.weaponTabController = tabs;
        Button("CloseStoreButton", store.m_storeWindow.transform, store.gameObject, "CloseStore");
        // Must follow the tab loop, since HeartPack finds HeartsPanel by name. A price of 100 buys
        // 1 heart and 400 buys 5.
        HeartPack("HeartPack1", 100, 1);
        HeartPack("HeartPack5", 400, 5);
        GameObject inApp = Make("InAppButton", Find("HeartsPanel").transform);
        Box(inApp, 60f, 30f, 1f);
        GuiInAppButton inAppButton = Add<GuiInAppButton>(inApp);
        inAppButton.m_moneyCount = 1000;
        inAppButton.m_isDisableAds = true;
        inAppButton.m_popupBuyMoneyWindow = buyMoney;
        // Deactivated last, after the heart packs and the in-app button have been placed inside
        // it.
        store.m_storeWindow.SetActive(false);

        BuildServices(screenshot);
    }

    static T Popup<T>(string name, string window, string closeButton, string closeFunction, GameObject closeTarget, string text) where T : GuiPopupWindow
    {
        GameObject go = Make(name, s_uiRoot);
        T popup = Add<T>(go);
        popup.m_window = Make(window, go.transform);
        Label(name + "Label", popup.m_window.transform, text);
        // Without an explicit target, the close button calls its function on the popup object
        // itself.
        Button(closeButton, popup.m_window.transform, closeTarget != null ? closeTarget : go, closeFunction);
        // The window starts hidden while the popup object itself stays active.
        popup.m_window.SetActive(false);
        return popup;
    }

    static void HeartPack(string name, int price, int hearts)
    {
        GameObject go = Make(name, Find("HeartsPanel").transform);
        Box(go, 60f, 30f, 1f);
        GuiBayHeartButton pack = Add<GuiBayHeartButton>(go);
        pack.price = price;
        pack.heartCount = hearts;
    }

    static void BuildServices(GuiPopupWindowScreenshot screenshot)
    {
        Transform services = Make("ServiceButtons", s_uiRoot).transform;
        // Both buttons target the FacebookController made with the other controllers, which must
        // already exist for Find to return it.
        Button("ShareButton", services, Find("FacebookController"), "Sharing");
        Button("PostImageButton", services, Find("FacebookController"), "PostImage");

        EveryplayManager everyplay = Controller<EveryplayManager>("EveryplayManager");
        everyplay.RecordButton = Button("RecordButton", services, everyplay.gameObject, "OnRecord").gameObject;
        everyplay.StopButton = Button("StopButton", services, everyplay.gameObject, "OnStop").gameObject;
        everyplay.ShareButon = Button("ShareRecordButton", services, everyplay.gameObject, "OnShare").gameObject;

        CrossPromoController promo = Controller<CrossPromoController>("CrossPromoController");
        promo.m_windowScreenshot = screenshot;
        Button("MoreAppsButton", services, promo.gameObject, "MoreApps");
        Button("HotlinkButton", services, promo.gameObject, "OpenHotlink");
        Button("ScreenshotButton", services, promo.gameObject, "CaptureScreenshot");

        // Makes two hotlink buttons, indices 0 and 1, each with a texture for the icon and a
        // label. Main registers only one hotlink before the input loop.
        for (int i = 0; i < 2; i++)
        {
            GameObject go = Make("Hotlink" + i, services);
            Box(go, 60f, 60f, 1f);
            AdServerUIHotLinkButton hotlink = Add<AdServerUIHotLinkButton>(go);
            hotlink.HotlinkIndex = i;
            hotlink.ApplicationIconContainer = Add<UITexture>(go);
            Label("Hotlink" + i + "Label", go.transform, "HOT " + i);
        }

        MoceanController mocean = Controller<MoceanController>("MoceanController");
        // Needs the UICamera object made in BuildCameras.
        mocean.uiCamera = Find("UICamera").GetComponent<Camera>();
        mocean.m_bannerAnchorShowedStore = Make("BannerStore", s_uiRoot);
        mocean.m_bannerAnchorClosedStore = Make("BannerClosedStore", s_uiRoot);
        mocean.m_bannerAnchorRagdollGame = Make("BannerRagdollGame", s_uiRoot);
        mocean.m_bannerAnchorHide = Make("BannerHide", s_uiRoot);
        // Of the four banner anchors, the store and ragdoll-game anchors start inactive, while the
        // closed-store and hide anchors stay active.
        mocean.m_bannerAnchorShowedStore.SetActive(false);
        mocean.m_bannerAnchorRagdollGame.SetActive(false);
    }
}
