/*
 * Starts the game through TestGame and checks the state it is left in. A start with no prefs lines
 * places the camera, loads the hero and turns sound and gesture input on. A first run with a money
 * line instead opens the tutorial with input locked.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartPlacesCameraLoadsCharacterLaysBodiesAndSwitchesSoundOn()
    {
        TestGame.Start();

        Transform target = GameObject.FindGameObjectWithTag("CameraTarget").transform;
        Assert.True(Camera.main.transform.position == target.position);
        Assert.Equal(29f, Camera.main.fieldOfView);
        Assert.Equal("Hero(Clone)", TestGame.Hero.name);
        Assert.Equal(Character.CharState.CS_ANIM, TestGame.Hero.charState);
        ScreenColliders screen = ScreenColliders.Instance;
        Assert.Equal("ScreenBodyBottom", screen.bodyBottom.name);
        Assert.Same(screen.transform, screen.bodyLeft.transform.parent);
        Assert.True(AudioSystem.Instance.IsEnabled);
        // After a start with no prefs lines no Tasks object exists; the next test's start with a
        // money line does show the tutorial.
        Assert.Null(Scene.Find("Tasks"));
        Assert.True(InputController.Instance.m_inputRecognizers.activeSelf);
        TestGame.NoErrors();
    }

    [Fact]
    public void FirstRunStartsTheTutorialWithInputLocked()
    {
        TestGame.Start("PlayerMoney=20");

        Assert.True(Scene.Find("TaskOneTap").activeSelf);
        Assert.Equal("TRY RAGDOLL'S STRENGTH.", Scene.Find("Brief1Label").GetComponent<UILabel>().text);
        // During the tutorial the gesture recognizers, money-bar clicks, ragdoll control and the
        // rope button's collider are all expected off together.
        Assert.False(InputController.Instance.m_inputRecognizers.activeSelf);
        Assert.False(MoneyBar.Instance.clickEnabled);
        Assert.False(InputController.Instance.isRagdollControlEnabled);
        Assert.False(Scene.Find("RopeButton").collider.enabled);
        TestGame.NoErrors();
    }
}
