/*
 * Builds the tutorial: a BriefingController wired to the mini-game panel, its own tap recognizer,
 * the weapons panel and a button to disable, plus nine task objects under a Tasks holder in the UI
 * root. Each task is made by Step and starts inactive. Tasks refer to HUD, store and button
 * objects made by earlier builders, so this part runs last.
 */
using UnityEngine;

public static partial class Scene
{
    static T Step<T>(string name, Transform tasks, Transform disableHolder) where T : BriefingTask
    {
        GameObject go = Make(name, tasks);
        T task = Add<T>(go);
        // Each task gets a holder for m_holderDisableColliders. Most steps use the HUD, the
        // open-shop step uses the store window, and the close-store step uses none.
        task.m_holderDisableColliders = disableHolder;
        go.SetActive(false);
        return task;
    }

    static void BuildTutorial()
    {
        GameObject go = Make("BriefingController");
        BriefingController briefing = Add<BriefingController>(go);
        Transform hud = Find("HUD").transform;
        Transform tasks = Make("Tasks", s_uiRoot).transform;
        briefing.m_parentOfTasks = tasks;
        briefing.m_guiMiniGamePanelController = Find("MiniGamePanelController").GetComponent<GuiMiniGamePanelController>();
        briefing.m_briefingGestureRecognizers = Make("BriefingRecognizers");
        Add<TapRecognizer>(briefing.m_briefingGestureRecognizers);
        briefing.m_weaponDraggablePanels = new[] { Find("WeaponsPanel").GetComponent<UIDraggablePanel>() };
        briefing.m_disableButtonsWhenActiveBriefing = new[] { Find("MiniGamesButton").GetComponent<UIButtonMessage>() };

        // Tasks are added under Tasks in this order: one tap, choose rope, tap character, tie
        // rope, attack, heart, open shop, close shop, mini-game.
        BriefingTaskOneTap oneTap = Step<BriefingTaskOneTap>("TaskOneTap", tasks, hud);
        // The first and fifth labels start empty and are handed to the controller; the others
        // carry fixed text.
        briefing.m_brief1Label = Label("Brief1Label", oneTap.transform);

        BriefingTaskPushButton pushRope = Step<BriefingTaskPushButton>("TaskChooseRope", tasks, hud);
        // RopeButton is the store button BuildWeapons made for the rope, so the weapons must be
        // built first.
        pushRope.m_button = Find("RopeButton");
        pushRope.m_isAutoEnableButton = true;
        Label("Brief2Label", pushRope.transform, "CHOOSE THE ROPE.");

        BriefingTaskTapOnCharacter tapOnCharacter = Step<BriefingTaskTapOnCharacter>("TaskTapOnCharacter", tasks, hud);
        tapOnCharacter.m_arrow = Make("Arrow", tapOnCharacter.transform);
        Label("Brief3Label", tapOnCharacter.transform, "TAP ON THE CHARACTER.");

        BriefingTaskAttachJointToScene attach = Step<BriefingTaskAttachJointToScene>("TaskAttachJoint", tasks, hud);
        Label("Brief4Label", attach.transform, "TAP WHERE TO TIE THE ROPE.");

        BriefingTaskAttack attack = Step<BriefingTaskAttack>("TaskAttack", tasks, hud);
        attack.m_attackCountLabel = Label("AttackLabel", attack.transform, "ATTACK 0 / 3");

        BriefingTaskPushButton pushHeart = Step<BriefingTaskPushButton>("TaskPushHeart", tasks, hud);
        pushHeart.m_button = Find("HeartButton");
        pushHeart.m_isAutoEnableButton = true;
        // This step also names MoneyBarHolder for m_holderEnableColliders.
        pushHeart.m_holderEnableColliders = Find("MoneyBarHolder").transform;
        briefing.m_brief5Label = Label("Brief5Label", pushHeart.transform);

        BriefingTaskPushOnShop pushShop = Step<BriefingTaskPushOnShop>("TaskOpenShop", tasks, Find("StoreWindow").transform);
        pushShop.m_tabName = "HatsButton";
        Label("Brief6Label", pushShop.transform, "OPEN THE SHOP.");

        BriefingTaskPushButton closeStore = Step<BriefingTaskPushButton>("TaskCloseStore", tasks, null);
        closeStore.m_button = Find("CloseStoreButton");
        closeStore.m_isHideStoreWhenComplete = true;
        Label("Brief7Label", closeStore.transform, "CLOSE THE SHOP.");

        BriefingTaskPlayMiniGame playMiniGame = Step<BriefingTaskPlayMiniGame>("TaskPlayMiniGame", tasks, hud);
        playMiniGame.m_button = Find("RagdollButton");
        playMiniGame.guiMiniGamePanelController = briefing.m_guiMiniGamePanelController;
        Label("Brief8Label", playMiniGame.transform, "PLAY THE MINI-GAME.");
    }
}
