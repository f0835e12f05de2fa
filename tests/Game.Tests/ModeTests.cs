/*
 * Drives the full game through its mode changes: the ragdoll mini-game, pause during a knock-out,
 * and camera control by following, keys and two-finger touch. Each test starts the game, acts
 * through clicks, keys, touches or controller calls, and advances the host clock. It then checks
 * active objects, enabled flags and camera transforms, and ends by checking that no error was
 * logged.
 */
using UnityEngine;
using Xunit;

public class ModeTests
{
    static bool Active(string name) { return Scene.Find(name).activeSelf; }

    [Fact]
    public void RagdollMiniGameFadesInDropsWeaponsAndReturnsToKicking()
    {
        TestGame.Start();
        // The collider is captured before entering the mode, so the same instance can be checked
        // on the way in and on the way out.
        Collider shop = Scene.Find("ShopButton").collider;
        Scene.Click("MiniGamesButton");
        Host.RunFrames(1);
        // The click starts a fade: the panel closes and input stops at once, but the shop stays
        // clickable until about 0.6 s, when the mini-game window has opened.
        Assert.True(Scene.Click("RagdollButton"));
        Assert.False(Active("MiniGamePanel"));
        Assert.False(InputController.Instance.enabled);
        Assert.True(Active("BackScreen") && Active("BannerRagdollGame"));
        Assert.True(shop.enabled);

        Host.RunSeconds(0.6f);
        Assert.False(shop.enabled);
        Assert.False(Scene.Find("MoneyLabel").GetComponent<UILabel>().enabled);
        Assert.True(Active("MiniGameWindow"));
        Assert.False(InputController.Instance.enabled);
        // Within 3 more seconds input returns with weapon control still off, the hero has lost
        // strength and falling weapons exist.
        Host.RunSeconds(3f);
        Assert.True(InputController.Instance.enabled);
        Assert.False(InputController.Instance.isWeaponControlEnabled);
        Assert.True(TestGame.Hero.currStrength < TestGame.Hero.strength);
        Assert.NotEmpty(Object.FindObjectsOfType(typeof(WeaponFall)));

        // Leaving hides the banner at once. Within 2 s the game must be back in kicking mode with
        // every control enabled, the window closed and each falling weapon removed.
        Assert.True(Scene.Click("BackButton"));
        Assert.False(Active("BannerRagdollGame"));
        Host.RunSeconds(2f);
        Assert.Equal(GameController.GameType.GT_KICKING, GameController.Instance.Type);
        Assert.True(shop.enabled && InputController.Instance.enabled);
        Assert.True(InputController.Instance.isWeaponControlEnabled && InputController.Instance.isRagdollControlEnabled);
        Assert.False(Active("MiniGameWindow"));
        Assert.Empty(Object.FindObjectsOfType(typeof(WeaponFall)));
        TestGame.NoErrors();
    }

    [Fact]
    public void PauseStallsScaledTimeWhileTheKnockOutCountdownRunsOnRealTime()
    {
        TestGame.Start();
        TestGame.Hero.Damage(100f);
        GameController.Instance.SetState(GameController.GameState.GS_PAUSE);
        Assert.Equal(0f, Time.timeScale);
        // With 1 s frames, 21 frames are 21 s of real time while scaled time stands still at
        // timeScale 0. The finally restores the 60 fps step even if a frame throws.
        Host.FrameTime = 1f;
        try { Host.RunFrames(21); }
        finally { Host.FrameTime = 1f / 60f; }
        // The start event, which another test sees within 2.1 s of play, has not fired, so its
        // delay follows scaled time.
        Assert.DoesNotContain(Flurry.Events, e => e.Name == "Start_Application");

        GameController.Instance.SetState(GameController.GameState.GS_PLAY);
        Host.RunFrames(3);
        // Three frames after resuming the hero is back at full strength, so the knock-out
        // countdown ran its course on real time during the pause.
        Assert.Equal(TestGame.Hero.strength, TestGame.Hero.currStrength);
        Host.RunSeconds(2f);
        Assert.Contains(Flurry.Events, e => e.Name == "Start_Application");
        TestGame.NoErrors();
    }

    [Fact]
    public void CameraFollowsTheHeadTurnsNearEdgesAndZoomsAndTiltsByKeys()
    {
        TestGame.Start();
        CameraController rig = CameraController.Instance;
        ScreenColliders screen = ScreenColliders.Instance;
        TestGame.Hero.transform.position = new Vector3(3f, 0f, 0f);
        Host.RunSeconds(2f);
        // Moving the hero right must carry the camera until it stops just past m_minPosition.x,
        // and must turn the turn transform between 1° and 10°.
        Assert.InRange(rig.transform.position.x, rig.m_minPosition.x, rig.m_minPosition.x + 0.2f);
        Assert.InRange(rig.m_turnTransform.localEulerAngles.y, 1f, 10f);

        float top = screen.bodyTop.transform.position.y;
        // One W press moves the camera 0.04 toward negative z and lowers the top body. The left
        // body's angle follows zoom: both expected angles, here and in the next test, equal (z +
        // 3) * 1.8.
        Host.PressKey(KeyCode.W);
        Host.RunFrames(1);
        Assert.Equal(-0.04f, rig.transform.position.z, 3);
        Assert.True(screen.bodyTop.transform.position.y < top);
        Assert.Equal(2.96f * 1.8f, screen.bodyLeft.transform.localEulerAngles.y, 2);
        for (int i = 0; i < 10; i++)
        {
            Host.PressKey(KeyCode.E);
            Host.RunFrames(1);
        }
        // Ten E presses must end with the rig tilted to 1° about x.
        Assert.Equal(1f, rig.transform.eulerAngles.x, 2);
        TestGame.NoErrors();
    }

    [Fact]
    public void ZoomAndTiltStayInsideTheirLimitsAndTwoFingersPinchOrTilt()
    {
        TestGame.Start();
        CameraController rig = CameraController.Instance;
        // Tilt stops at 10° upward and at 350° (that is, -10°) downward, and zoom keeps z between
        // -3 and 0.5.
        rig.Turn(30f);
        Assert.Equal(10f, rig.transform.eulerAngles.x, 2);
        rig.Turn(-15f);
        rig.Turn(-10f);
        Assert.Equal(350f, rig.transform.eulerAngles.x, 2);
        rig.Move(new Vector3(0f, 0f, -10f));
        Assert.Equal(-3f, rig.transform.position.z, 3);
        rig.Move(new Vector3(0f, 0f, 10f));
        Assert.Equal(0.5f, rig.transform.position.z, 3);

        // The fingers start 360 px apart. Pinching them to 260 apart must not zoom past the 0.5
        // limit, and spreading back to 360 zooms out by 1, to -0.5.
        Host.Touch(0, new Vector2(300f, 320f));
        Host.Touch(1, new Vector2(660f, 320f));
        Host.RunFrames(1);
        Host.Touch(0, new Vector2(350f, 320f));
        Host.Touch(1, new Vector2(610f, 320f));
        Host.RunFrames(1);
        Assert.Equal(0.5f, rig.transform.position.z, 3);
        Host.Touch(0, new Vector2(300f, 320f));
        Host.Touch(1, new Vector2(660f, 320f));
        Host.RunFrames(1);
        Assert.Equal(-0.5f, rig.transform.position.z, 3);
        Assert.Equal(2.5f * 1.8f, ScreenColliders.Instance.bodyLeft.transform.localEulerAngles.y, 2);
        Assert.True(rig.IsUsedCamera);
        // Moving both fingers up 20 px together tilts instead of zooming: the rig goes from 350°
        // to 352.4° while z stays put.
        Host.Touch(0, new Vector2(300f, 340f));
        Host.Touch(1, new Vector2(660f, 340f));
        Host.RunFrames(1);
        Assert.Equal(352.4f, rig.transform.eulerAngles.x, 2);
        Assert.Equal(-0.5f, rig.transform.position.z, 3);
        Host.Release(0);
        Host.Release(1);
        // Two frames after both releases the camera is no longer marked in use.
        Host.RunFrames(2);
        Assert.False(rig.IsUsedCamera);
        TestGame.NoErrors();
    }

    [Fact]
    public void CamFollowApproachesATargetStopsAndTheCameraComesBack()
    {
        TestGame.Start();
        Transform camera = Camera.main.transform;
        Vector3 start = camera.localPosition;
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(0.5f, 1f, 0.3f);
        // Within 0.5 s the camera approaches the target and turns toward +x. By 1.5 s the follow
        // component is off but IsFollowWeapon is still set. By 2.5 s that flag is cleared and the
        // camera is back at its starting local position.
        CameraController.Instance.EnableFollow(target.transform);
        Host.RunSeconds(0.5f);
        Assert.InRange(camera.position.z, 1.4f, 4f);
        Assert.True(camera.forward.x > 0f);
        Host.RunSeconds(1f);
        Assert.False(camera.GetComponent<CamFollow>().enabled);
        Assert.True(CameraController.Instance.IsFollowWeapon);
        Host.RunSeconds(1f);
        Assert.False(CameraController.Instance.IsFollowWeapon);
        Assert.Equal(start, camera.localPosition);
        TestGame.NoErrors();
    }
}
