/*
 * Plays the first-run tutorial from its opening tap to the Ragdoll button. It checks that the
 * tutorial ends, unlocks the controls it locked, and stays finished after a restart.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
    /// <summary>
    /// Swipes sideways past the hero's head, from 100 left of it to 60 right of it, at a y 80 less
    /// than the head's, then waits a second for the blow to land.
    /// </summary>
    static void Slap()
    {
        Vector2 head = TestGame.ScreenOf(TestGame.Hero.targetHead);
        Scene.Swipe(head.x - 100f, head.y - 80f, head.x + 60f, head.y - 80f);
        Host.RunSeconds(1f);
    }

    [Fact]
    public void TutorialPlaysToTheEndOnceAndIsSaved()
    {
        TestGame.Start("PlayerHearts=7");
        Scene.Tap(100f, 100f);
        Assert.True(Scene.Click("RopeButton"));
        Vector2 pelvis = TestGame.ScreenOf(TestGame.Hero.pelvis);
        Scene.Tap(pelvis.x, pelvis.y);
        // A tap on the pelvis and then one at the same x with y 560 hangs the rope and frees the
        // ragdoll.
        Scene.Tap(pelvis.x, 560f);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, TestGame.Hero.charState);
        Host.RunSeconds(8f);
        for (int i = 0; i < 3; i++)
            Slap();
        // Three slaps bring the hero to zero strength.
        Assert.True(TestGame.Hero.IsZeroStrength);
        Assert.Equal("RAGDOLL FAINTED. PUSH ON", Scene.Find("Brief5Label").GetComponent<UILabel>().text);
        Assert.True(Scene.Click("HeartButton"));
        Assert.Equal(1, HeartButton.Instance.HeartCount);
        Host.RunSeconds(0.5f);
        Assert.True(Scene.Click("ShopButton"));
        Assert.True(Scene.Find("HatsPanel").activeSelf);
        // The tutorial's store opens on hats, with the skins tab, heart packs and in-app button
        // locked.
        Assert.False(Scene.Click("SkinsButton"));
        Assert.False(Scene.Find("HeartPack1").collider.enabled || Scene.Find("InAppButton").collider.enabled);
        Assert.True(Scene.Click("CloseStoreButton"));
        Assert.False(StoreController.Instance.isShowed);
        // The mini-game panel's close button is clicked, yet the panel is still expected to be
        // open.
        Scene.Click("CloseMiniGamePanel");
        Assert.True(Scene.Find("MiniGamePanel").activeSelf);
        Assert.True(Scene.Click("RagdollButton"));
        Host.RunFrames(2);

        Assert.Null(Scene.Find("Tasks"));
        Assert.True(BriefingController.Instance.wasBriefing);
        Assert.Equal(GameController.GameType.GT_RAGDOLL, GameController.Instance.Type);
        Assert.True(InputController.Instance.m_inputRecognizers.activeSelf);
        Assert.True(Scene.Find("RopeButton").collider.enabled);
        Assert.False(Scene.Find("BannerHide").activeSelf);
        Assert.Contains(Flurry.Events, e => e.Name == "Tutorial_Completed");
        TestGame.NoErrors();

        Host.Quit();
        Scene.Load(TestGame.PrefsPath);
        Assert.Null(Scene.Find("Tasks"));
        Assert.Equal(1, HeartButton.Instance.HeartCount);
    }
}
