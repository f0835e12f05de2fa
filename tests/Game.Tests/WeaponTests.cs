/*
 * Checks weapon choice, throwing, shooting, rope joints and falling weapons by driving simulated
 * taps, touches and frame steps, then reading the scene. Live finds spawned weapons by name
 * prefix, and EventManager events are captured into locals to reach the bullets and joints the
 * controller creates. Strength starts at 10, so each hit is measured as a drop from it.
 * Assert.False on a Unity object passes once that object is destroyed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class WeaponTests
{
    static WeaponController Weapons { get { return WeaponController.Instance; } }

    /// <summary>
    /// Returns the first live component of type T found whose name starts with prefix, or null; a
    /// spawned copy's (Clone) suffix still matches.
    /// </summary>
    static T Live<T>(string prefix) where T : Component
    {
        foreach (T c in Object.FindObjectsOfType(typeof(T)))
            if (c.name.StartsWith(prefix))
                return c;
        return null;
    }

    [Fact]
    public void ChosenWeaponIsSavedOnPauseAndQuitAndChosenAgainAtStart()
    {
        TestGame.Start("WasBriefing=1", "Knife=1");
        // Owning the knife doesn't equip it; the controller starts with no weapon.
        Assert.Null(Weapons.GetCurrentWeapon());
        Assert.True(Scene.Click("KnifeButton"));
        Assert.Equal("Knife", Weapons.GetCurrentWeaponName());
        Host.Pause(true);
        Assert.Equal("Knife", PlayerPrefs.GetString("WeaponName", ""));
        Host.Pause(false);

        Weapons.SetWeapon("Ball");
        Host.Quit();
        // Pausing alone writes WeaponName; quitting writes it too, as a Key=Value line in the
        // prefs file.
        Assert.Contains("WeaponName=Ball", File.ReadAllLines(TestGame.PrefsPath));
        Scene.Load(TestGame.PrefsPath);
        Assert.Equal("Ball", Weapons.GetCurrentWeaponName());

        WeaponController withStartName = new GameObject("WeaponController").AddComponent<WeaponController>();
        withStartName.setActiveWeaponNameOnStart = "Knife";
        // One frame is run so the new controller's Start has run before SetWeapon is called.
        Host.RunFrames(1);
        withStartName.SetWeapon("Knife");
        Assert.Equal("Knife", withStartName.GetCurrentWeaponName());
        TestGame.NoErrors();
    }

    [Fact]
    public void TapThrowHitsWithEffectAndDragThrowStartsClampedAndSticksUntilStrengthReturns()
    {
        TestGame.Start("WasBriefing=1", "Knife=1");
        Character hero = TestGame.Hero;
        Scene.Click("BallButton");
        Scene.Tap(200, 300);
        Host.RunSeconds(0.3f);
        // A tapped ball costs 1 strength (10 to 9) and spawns a hit effect.
        Assert.Equal(9f, hero.currStrength);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));

        Scene.Click("KnifeButton");
        Vector2 spine = TestGame.ScreenOf(hero.targetWeapon);
        Scene.Swipe(40, 40, spine.x, spine.y);
        Weapon knife = Live<Weapon>("Knife");
        // A drag from near the screen corner to the spine throws the knife, with its start height
        // held at 0.3.
        Assert.Equal(0.3f, knife.transform.position.y, 3);
        Host.RunSeconds(0.5f);
        // The knife costs 2 more (9 to 7), becomes the child of a bone and is the only entry in
        // stuckWeapons.
        Assert.Equal(7f, hero.currStrength);
        WeaponStuckBehavior stuck = knife.GetComponent<WeaponStuckBehavior>();
        Assert.Equal(new[] { stuck }, hero.stuckWeapons);
        Assert.NotNull(knife.transform.parent.GetComponent<CharacterBone>());
        Assert.NotNull(GameObject.Find("BloodFountain(Clone)"));

        // Restoring strength frees every stuck weapon: the list is emptied, the parent cleared and
        // the rigidbody made non-kinematic.
        hero.ReestablishAllStrength();
        Assert.Empty(hero.stuckWeapons);
        Assert.Null(knife.transform.parent);
        Assert.False(knife.rigidbody.isKinematic);
        TestGame.NoErrors();
    }

    [Fact]
    public void StuckWeaponStaysOnASoftFallAndDropsOnAHardGroundHit()
    {
        TestGame.Start("WasBriefing=1", "Knife=1");
        Character hero = TestGame.Hero;
        Scene.Click("KnifeButton");
        Scene.Tap(200, 300);
        Host.RunSeconds(0.5f);
        Weapon knife = Live<Weapon>("Knife");
        // Two seconds after a 10-point hit, the knife is still held kinematically, so that fall
        // alone doesn't shake it off.
        hero.Damage(10f);
        Host.RunSeconds(2f);
        Assert.Single(hero.stuckWeapons);
        Assert.True(knife.rigidbody.isKinematic);

        Rigidbody bone = knife.transform.parent.rigidbody;
        // Lifting the holding bone by 1 and sending it down at 7 makes it strike the ground within
        // 0.3 s, which must release the knife.
        bone.position += Vector3.up;
        bone.velocity = new Vector3(0f, -7f, 0f);
        Host.RunSeconds(0.3f);
        Assert.Empty(hero.stuckWeapons);
        Assert.Null(knife.transform.parent);
        TestGame.NoErrors();
    }

    [Fact]
    public void ShootingPreviewFollowsTheFingerAndFiresAndSniperCameraFollowsTheBulletAndReturns()
    {
        TestGame.Start("WasBriefing=1", "Gun=1");
        Character hero = TestGame.Hero;
        List<WeaponBullet> bullets = new List<WeaponBullet>();
        EventManager.OnCreatedBullet += bullets.Add;
        Scene.Click("GunButton");
        Weapon preview = Live<Weapon>("Gun");

        // A touch at (100, 300) dragged to (5, 5) pins the preview at the left edge: x between 2
        // and 0.3 short of the left screen collider, y at 0.45.
        Host.Touch(0, new Vector2(100f, 300f));
        Host.RunFrames(1);
        Host.Touch(0, new Vector2(5f, 5f));
        Host.RunSeconds(2f);
        Assert.True(Weapons.IsShoting);
        Vector3 held = preview.transform.position;
        Assert.InRange(held.x, 2f, ScreenColliders.Instance.bodyLeft.collider.bounds.min.x - 0.3f);
        Assert.Equal(0.45f, held.y, 2);
        // Moving the finger onto the hero lifts the preview above the head; one second of firing
        // yields 14 to 16 bullets, about 15 a second.
        Host.Touch(0, TestGame.ScreenOf(hero.targetShowWeapon));
        Host.RunSeconds(1f);
        Assert.True(preview.transform.position.y > hero.targetHead.position.y);
        Assert.InRange(bullets.Count, 14, 16);
        Assert.True(hero.currStrength < 10f);
        Host.Release(0);
        Host.RunFrames(1);
        Assert.False(Weapons.IsShoting);

        Assert.True(Scene.Click("SniperButton"));
        Assert.Equal("sniper_on", Scene.Find("SniperButton").GetComponent<UISprite>().spriteName);
        float strength = hero.currStrength;
        Vector3 camera = Camera.main.transform.position;
        Vector2 head = TestGame.ScreenOf(hero.targetHead);
        // A 20-unit drag onto the head fires one sniper bullet, the last one added to bullets, and
        // the camera follows it.
        Host.Touch(0, head - new Vector2(0f, 20f));
        Host.RunFrames(1);
        Host.Touch(0, head);
        Host.RunFrames(2);
        Host.Release(0);
        WeaponBullet bullet = bullets[bullets.Count - 1];
        Assert.True(CameraController.Instance.IsFollowWeapon);
        Host.RunSeconds(1.5f);
        // Within 1.5 s the bullet is destroyed, the hero is hurt and the camera has moved more
        // than 2 toward negative z; 1.5 s later it is back exactly where it was.
        Assert.False(bullet);
        Assert.True(hero.currStrength < strength);
        Assert.True(Camera.main.transform.position.z < camera.z - 2f);
        Host.RunSeconds(1.5f);
        Assert.False(CameraController.Instance.IsFollowWeapon);
        Assert.True(Camera.main.transform.position == camera);
        TestGame.NoErrors();
    }

    [Fact]
    public void JointAttachesOnTheCharacterAnchorsInTheSceneAndIsRemoved()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        Weapon created = null, anchored = null;
        EventManager.OnCreatedJointsWeapon += w => created = w;
        EventManager.OnJointsWeaponAttachToScene += w => anchored = w;
        Scene.Click("RopeButton");
        // A tap at (300, 550), away from the hero, creates no joint; a joint only starts on a
        // bone.
        Scene.Tap(300, 550);
        Assert.Null(created);

        Vector2 head = TestGame.ScreenOf(hero.targetHead);
        Scene.Tap(head.x, head.y);
        Rigidbody bone = created.m_jointToCharacter.connectedBody;
        Assert.NotNull(bone.GetComponent<CharacterBone>());
        Assert.Equal(Character.CharState.CS_ANIM, hero.charState);
        // The second tap anchors the same joint to the scene and frees the ragdoll; 1.5 s later
        // the hanging bone is above 1.2.
        Scene.Tap(250, 550);
        Assert.Same(created, anchored);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Host.RunSeconds(1.5f);
        Assert.True(bone.position.y > 1.2f);

        Weapons.DestroyJoint(anchored);
        Vector2 pelvis = TestGame.ScreenOf(hero.pelvis);
        // After DestroyJoint, the old joint and its second joint are gone, and a tap on the pelvis
        // starts a new one, leaving exactly one Weapon.
        Scene.Tap(pelvis.x, pelvis.y);
        Assert.False(anchored);
        Assert.False(anchored.m_secondtJoint);
        Assert.NotSame(anchored, created);
        Assert.Single(Object.FindObjectsOfType(typeof(Weapon)));
        Weapons.DestroyAllJoint();
        Host.RunFrames(1);
        Assert.Empty(Object.FindObjectsOfType(typeof(Weapon)));
        TestGame.NoErrors();
    }

    [Fact]
    public void FallingWeaponsSpinHitTheCharacterOrReportTheGround()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        MiniGameController miniGame = (MiniGameController)Object.FindObjectOfType(typeof(MiniGameController));
        miniGame.OnToMiniGame();
        Host.RunFrames(1);
        WeaponFall over = Live<WeaponFall>("FallingAxe");
        // One axe is moved to (0, 5, 0) over the hero and a second copy is placed at (2, 2, 0), to
        // its side.
        over.transform.position = new Vector3(0f, 5f, 0f);
        WeaponFall aside = (WeaponFall)Object.Instantiate(miniGame.weaponPrefabs[0], new Vector3(2f, 2f, 0f), Quaternion.identity);
        CharacterBone hit = null;
        WeaponFall ground = null;
        over.OnHitCharacter += (w, b) => hit = b;
        aside.OnHitGround = w => ground = w;
        // Within three frames the axe spins about z. Within a second the side axe reports the
        // ground and is switched off, while the overhead one has not struck yet.
        Host.RunFrames(3);
        Assert.NotEqual(0f, over.transform.eulerAngles.z);
        Host.RunSeconds(1f);
        Assert.Same(aside, ground);
        Assert.False(aside.gameObject.activeSelf);
        Assert.Null(hit);
        // 0.6 s later the overhead axe hits the Head bone, is destroyed, costs strength and spawns
        // a hit effect.
        Host.RunSeconds(0.6f);
        Assert.Equal("Head", hit.name);
        Assert.False(over);
        Assert.True(hero.currStrength < 10f);
        Assert.NotNull(GameObject.Find("HitEffect(Clone)"));
        TestGame.NoErrors();
    }

    [Fact]
    public void SniperAimIsClampedToTheDirectionLimits()
    {
        TestGame.Start();
        Weapons.SetWeapon("Ball");
        Weapons.m_isSniperMode = true;
        Weapons.m_maxLimitSniperDirection = new Vector3(0.1f, 0.1f, 0.5f);
        Weapons.m_minLimitSniperDirection = new Vector3(-0.1f, -0.1f, -1f);
        Vector3 f = Weapons.InitWeapon(Vector3.zero, null, Vector3.zero).transform.forward;
        // The ratios put the aimed direction near x +0.1 and y -0.1 per unit of negative z, at the
        // edge of the set limits.
        Assert.InRange(f.x / -f.z, 0.09f, 0.125f);
        Assert.InRange(f.y / f.z, 0.09f, 0.125f);
        Assert.True(CameraController.Instance.IsFollowWeapon);
    }
}
