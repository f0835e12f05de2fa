/*
 * Drives the loaded game scene through the test host with swipes, touches, key presses and
 * simulated time, then checks the current character's state, strength, money, sounds, decals and
 * replacement. Each test begins with TestGame.Start, which rewrites the prefs file, clears the log
 * and reloads the scene, and ends with TestGame.NoErrors, so any logged error fails it. All timing
 * comes from Host.RunSeconds and Host.RunFrames, so the asserted durations are simulated time.
 * Swipe offsets are screen pixels around points projected through the main camera.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    /// <summary>
    /// Screen point of the hero's targetWeapon transform; every swipe in these tests is placed
    /// relative to it.
    /// </summary>
    static Vector2 Spine { get { return TestGame.ScreenOf(TestGame.Hero.targetWeapon); } }

    /// <summary>
    /// List.Contains compares whole entries, so this is true only when some log line is exactly
    /// "[Audio] " followed by the clip name.
    /// </summary>
    static bool Heard(string clip) { return TestGame.Log.Contains("[Audio] " + clip); }

    /// <summary>
    /// Visible decals are the vertices of the first skinned-decal mesh whose vertex colour has
    /// nonzero alpha; this throws if there is no DS_SkinnedDecals or the mesh has fewer colours
    /// than vertices.
    /// </summary>
    static Vector3[] ShownDecals()
    {
        DS_SkinnedDecals decals = (DS_SkinnedDecals)Object.FindObjectOfType(typeof(DS_SkinnedDecals));
        Mesh mesh = decals.SkinnedDecalsMeshRenderers[0].SkinnedMeshRenderer.sharedMesh;
        return mesh.vertices.Where((v, i) => mesh.colors[i].a > 0f).ToArray();
    }

    /// <summary>
    /// Saves the hero into the change controller, destroys it, asks for "Hero" again and reads the
    /// current character after two frames; later tests expect the saved state to be carried over.
    /// </summary>
    static Character Change()
    {
        CharacterChangeController changer = CharacterChangeController.Instance;
        changer.SaveCharacter(TestGame.Hero);
        TestGame.Hero.Destroy();
        changer.SetCharacter("Hero");
        Host.RunFrames(2);
        return TestGame.Hero;
    }

    [Fact]
    public void SwipeAcrossTheCharacterSlapsAndPays()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        Vector2 s = Spine;
        // A 120-pixel left-to-right swipe across the spine gives a right hit. Strength still reads
        // 10 at once and drops to 9 only after 0.1 s, and the slap adds 5 money (1005).
        Scene.Swipe(s.x - 60f, s.y, s.x + 60f, s.y);
        Assert.Equal(Character.CharAnimState.CAS_RIGHT_HIT, hero.charAnimStae);
        Assert.True(hero.animation.IsPlaying("hit_right"));
        Assert.Equal(10f, hero.currStrength);
        Host.RunSeconds(0.1f);
        Assert.Equal(9f, hero.currStrength);
        Assert.Equal(1005, MoneyBar.Instance.money);

        Host.RunSeconds(1f);
        Assert.Equal(Character.CharAnimState.CAS_IDLE, hero.charAnimStae);
        // Once back to idle, DoSlap(false, s) starts a left hit without any swipe, and after 0.2 s
        // strength is 8 and money 1010.
        Assert.True(hero.DoSlap(false, s));
        Assert.True(hero.animation.IsPlaying("hit_left"));
        Host.RunSeconds(0.2f);
        Assert.Equal(8f, hero.currStrength);
        Assert.Equal(1010, MoneyBar.Instance.money);
        Assert.True(Heard("slap"));
        TestGame.NoErrors();
    }

    [Fact]
    public void SlapNeedsALongSwipeOverTheStandingCharacter()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        Vector2 s = Spine;
        // None of these three swipes slaps: one is 90 pixels long, one runs from 300 to 150 pixels
        // left of the spine, and one is made while isFocus is true.
        Scene.Swipe(s.x - 45f, s.y, s.x + 45f, s.y);
        Scene.Swipe(s.x - 300f, s.y, s.x - 150f, s.y);
        InputController.Instance.isFocus = true;
        Scene.Swipe(s.x - 60f, s.y, s.x + 60f, s.y);
        InputController.Instance.isFocus = false;
        Host.RunSeconds(0.5f);
        Assert.Equal(Character.CharAnimState.CAS_IDLE, hero.charAnimStae);
        Assert.Equal(10f, hero.currStrength);

        // Two valid swipes in a row cost only one point (10 to 9), so the second swipe, made
        // during the running hit, does not slap again.
        Scene.Swipe(s.x - 60f, s.y, s.x + 60f, s.y);
        Scene.Swipe(s.x - 60f, s.y, s.x + 60f, s.y);
        Host.RunSeconds(0.5f);
        Assert.Equal(9f, hero.currStrength);

        // A free ragdoll takes neither DoSlap nor a swipe, so strength stays at 9.
        hero.RagdollFreeEnabled();
        Assert.False(hero.DoSlap(true, s));
        Scene.Swipe(s.x - 60f, s.y, s.x + 60f, s.y);
        Host.RunSeconds(0.5f);
        Assert.Equal(9f, hero.currStrength);
        TestGame.NoErrors();
    }

    [Fact]
    public void KnockOutCountsDownThenWakesToIdle()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        // Damage equal to the full strength of 10 gives a free, non-kinematic ragdoll and the
        // "faint" sound.
        hero.Damage(10f);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Assert.False(hero.pelvis.rigidbody.isKinematic);
        Assert.True(Heard("faint"));
        Host.RunSeconds(1f);
        // One second in, the countdown shows 18 or 19. One more point of damage adds exactly one
        // second, and ten seconds later the countdown is 8 to 10 below the first reading.
        Assert.True(hero.guiTimer.gameObject.activeSelf);
        int shown = hero.guiTimer.currSecond;
        Assert.InRange(shown, 18, 19);
        hero.Damage(1f);
        Assert.Equal(shown + 1, hero.guiTimer.currSecond);
        Host.RunSeconds(10f);
        Assert.InRange(hero.guiTimer.currSecond, shown - 10, shown - 8);

        // At 20.8 s after the knockout (1 + 10 + 9.8) strength is still zero. Half a second later
        // all 10 points are back, the timer is hidden and "wake_up" plays; after 1.5 s more the
        // hero is animated, idle and kinematic.
        Host.RunSeconds(9.8f);
        Assert.True(hero.IsZeroStrength);
        Host.RunSeconds(0.5f);
        Assert.Equal(10f, hero.currStrength);
        Assert.False(hero.guiTimer.gameObject.activeSelf);
        Assert.Equal(Character.CharState.CS_WAKEUPING, hero.charState);
        Assert.True(Heard("wake_up"));
        Host.RunSeconds(1.5f);
        Assert.Equal(Character.CharState.CS_ANIM, hero.charState);
        Assert.True(hero.animation.IsPlaying("idle"));
        Assert.True(hero.pelvis.rigidbody.isKinematic);
        TestGame.NoErrors();
    }

    [Fact]
    public void RagdollWithStrengthWakesAfterFourSecondsOfRestInsideTheScreen()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        // A ragdoll that keeps its strength shows no countdown. After the pelvis is moved to x 2.9
        // it is still a ragdoll at 3.5 s and animated again by 6 s.
        hero.RagdollFreeEnabled();
        Host.RunSeconds(3f);
        hero.pelvis.position = new Vector3(2.9f, 0.5f, 0f);
        Host.RunSeconds(3.5f);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Host.RunSeconds(2.5f);
        Assert.Equal(Character.CharState.CS_ANIM, hero.charState);
        ScreenColliders screen = ScreenColliders.Instance;
        // After this wake the root sits at MinPositionX() - leftFactor - 0.5 (to three decimals),
        // and no "wake_up" is logged.
        Assert.Equal(screen.MinPositionX() - screen.leftFactor - 0.5f, hero.transform.position.x, 3);
        Assert.False(Heard("wake_up"));
        TestGame.NoErrors();
    }

    [Fact]
    public void DragOnTheFallenCharacterMovesABoneInsideTheScreen()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        hero.Damage(10f);
        Host.RunSeconds(1f);
        Vector2 s = TestGame.ScreenOf(hero.pelvis);
        // Finger 0 holds the knocked-out pelvis and moves (-4, 3) pixels a frame for 60 frames,
        // which is (-240, 180) in total.
        Host.Touch(0, s);
        Host.RunFrames(1);
        for (int i = 1; i <= 60; i++)
        {
            Host.Touch(0, s + new Vector2(-4f, 3f) * i);
            Host.RunFrames(1);
        }
        // The bone held by joint object 0 follows the finger to within 40 pixels and is moved to
        // the ignore-raycast layer while dragged.
        Assert.Equal(Character.CharState.CS_RAGDOLL_DRAG, hero.charState);
        Rigidbody bone = hero.m_jointObjects[0].ConnectedBody;
        Assert.True(Vector2.Distance(TestGame.ScreenOf(bone.transform), s + new Vector2(-240f, 180f)) < 40f);
        Assert.Equal(Scene.LayerIgnoreRaycast, bone.gameObject.layer);

        // The next 60 frames push the finger a further 1200 pixels left and up. The bone stays
        // between x 2.7 and 0.1 inside MinPositionX, and between y 1.9 and 0.1 below MaxPositionY.
        for (int i = 1; i <= 60; i++)
        {
            Host.Touch(0, s + new Vector2(-240f, 180f) + new Vector2(-20f, 20f) * i);
            Host.RunFrames(1);
        }
        Assert.InRange(bone.position.x, 2.7f, ScreenColliders.Instance.MinPositionX() - 0.1f);
        Assert.InRange(bone.position.y, 1.9f, ScreenColliders.Instance.MaxPositionY() - 0.1f);

        // Releasing returns the hero to a free ragdoll, empties the joint and restores the char
        // layer and a mass of 1; within 2 s the bone falls below y 0.5.
        Host.Release(0);
        Host.RunFrames(1);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Assert.Null(hero.m_jointObjects[0].ConnectedBody);
        Assert.Equal(Scene.LayerChar, bone.gameObject.layer);
        Assert.Equal(1f, bone.mass);
        Host.RunSeconds(2f);
        Assert.True(bone.position.y < 0.5f);
        TestGame.NoErrors();
    }

    [Fact]
    public void SecondFingerPicksAnotherBoneAndLetsGoWhenFarFromTheFirst()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        hero.Damage(10f);
        Host.RunSeconds(1f);
        // Fingers on the pelvis and the head, each moved 15 pixels, grab two different bones
        // through joint objects 0 and 1.
        Vector2 pelvis = TestGame.ScreenOf(hero.pelvis), head = TestGame.ScreenOf(hero.headBody.transform);
        Host.Touch(0, pelvis);
        Host.Touch(1, head);
        Host.RunFrames(1);
        Host.Touch(0, pelvis + new Vector2(0f, 15f));
        Host.Touch(1, head + new Vector2(0f, 15f));
        Host.RunFrames(1);
        Rigidbody first = hero.m_jointObjects[0].ConnectedBody, second = hero.m_jointObjects[1].ConnectedBody;
        Assert.NotNull(second);
        Assert.NotSame(first, second);

        // Finger 1 moves 20 more pixels left each frame until its joint lets go, at most 30 frames
        // or 600 pixels. Joint 0 keeps the first bone and the drag state remains.
        for (int i = 1; i <= 30 && hero.m_jointObjects[1].ConnectedBody != null; i++)
        {
            Host.Touch(1, head + new Vector2(-20f * i, 15f));
            Host.RunFrames(1);
        }
        Assert.Null(hero.m_jointObjects[1].ConnectedBody);
        Assert.Same(first, hero.m_jointObjects[0].ConnectedBody);
        Assert.Equal(Character.CharState.CS_RAGDOLL_DRAG, hero.charState);
        TestGame.NoErrors();
    }

    [Fact]
    public void IdleClipsPlayAndSoundsFollowTheAudioSwitch()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        // After 5.1 s of idling, one of rndClips is playing; a second later it has ended and
        // "idle" plays again.
        Host.RunSeconds(5.1f);
        Assert.True(hero.CharacterAnimation.IsPlayAnim());
        Assert.Contains(hero.rndClips, c => hero.animation.IsPlaying(c.name));
        Host.RunSeconds(1f);
        Assert.False(hero.CharacterAnimation.IsPlayAnim());
        Assert.True(hero.animation.IsPlaying("idle"));

        // With audio switched off, a 1-point hit logs no "ouch"; once it is switched back on, the
        // next hit does. Strength only falls to 8, so there is no knockout.
        AudioSystem.Instance.IsEnabled = false;
        hero.Damage(1f);
        Assert.False(Heard("ouch"));
        AudioSystem.Instance.IsEnabled = true;
        hero.Damage(1f);
        Assert.True(Heard("ouch"));
        TestGame.NoErrors();
    }

    [Fact]
    public void DecalsShowOnTheHitSideAndHideWhenStrengthReturns()
    {
        TestGame.Start();
        Character hero = TestGame.Hero;
        Host.RunSeconds(1f);
        Assert.Empty(ShownDecals());
        CharacterBone head = hero.GetBodyHead().GetComponent<CharacterBone>();
        // A head hit from 0.3 right of the head shows decals whose average vertex lies at x above
        // 0.02 and y above 1.5 in mesh coordinates.
        hero.Damage(head, 1f, head.transform.position + new Vector3(0.3f, 0f, 0f), Vector3.left);
        Vector3[] shown = ShownDecals();
        Assert.NotEmpty(shown);
        Assert.True(shown.Average(v => v.x) > 0.02f);
        Assert.True(shown.Average(v => v.y) > 1.5f);

        // After a knockout, one second and a Return press, no decals are left. A hit from the left
        // shows them again, and ReestablishAllStrength hides them at once.
        hero.Damage(10f);
        Host.RunSeconds(1f);
        Host.PressKey(KeyCode.Return);
        Host.RunFrames(1);
        Assert.Empty(ShownDecals());
        hero.Damage(head, 1f, head.transform.position + new Vector3(-0.3f, 0f, 0f), Vector3.right);
        Assert.NotEmpty(ShownDecals());
        hero.ReestablishAllStrength();
        Assert.Empty(ShownDecals());
        Host.RunSeconds(1f);
        CharacterBone leg = Utils.GetChildByName(hero.gameObject, "LegLeft").GetComponent<CharacterBone>();
        // A hit on the left leg from above also shows decals.
        hero.Damage(leg, 1f, leg.transform.position + Vector3.up, Vector3.down);
        Assert.NotEmpty(ShownDecals());

        hero.ReestablishAllStrength();
        // After strength is restored, maxDecals is set to 1 and Return is pressed, the next head
        // hit shows no decals at all.
        DecalSystem.Instance.maxDecals = 1;
        Host.PressKey(KeyCode.Return);
        Host.RunSeconds(1f);
        hero.Damage(head, 1f, head.transform.position + new Vector3(0.3f, 0f, 0f), Vector3.left);
        Assert.Empty(ShownDecals());
        TestGame.NoErrors();
    }

    [Fact]
    public void ChangingCharacterCarriesPositionStateAndCountdown()
    {
        TestGame.Start();
        Character old = TestGame.Hero, told = null;
        // Records the character passed to OnChangedCharacterEvent so it can be compared with the
        // one Change returns.
        CharacterChangeController.OnChangedCharacterEvent += (c) => told = c;
        old.Damage(10f);
        Host.RunSeconds(2f);
        // A hero knocked out for 2 s with its pelvis moved to x 1.5 must come back as a
        // zero-strength free ragdoll at x 1.5, with its Shadow at 1.5 and a countdown within one
        // second of the saved value.
        old.pelvis.position = new Vector3(1.5f, 0.1f, 0f);
        int countdown = old.guiTimer.currSecond;
        Character hero = Change();
        Assert.Same(hero, told);
        Assert.Same(hero, WeaponController.Instance.character);
        // Uses the Object equality that reports a destroyed object as null, even though the
        // reference itself remains.
        Assert.True(old == null);
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Assert.True(hero.IsZeroStrength);
        Assert.Equal(1.5f, hero.transform.position.x, 3);
        Assert.Equal(1.5f, GameObject.Find("Shadow").transform.position.x, 3);
        Assert.InRange(hero.guiTimer.currSecond, countdown - 1, countdown);
        // Running the saved countdown plus half a second restores the full strength of 10.
        Host.RunSeconds(countdown + 0.5f);
        Assert.Equal(10f, hero.currStrength);
        TestGame.NoErrors();
    }

    [Fact]
    public void ChangeKeepsAStandingOrFallenCharacterWithStrength()
    {
        TestGame.Start();
        // Changing a standing hero gives an animated idle one.
        Character hero = Change();
        Assert.Equal(Character.CharState.CS_ANIM, hero.charState);
        Assert.True(hero.animation.IsPlaying("idle"));

        hero.RagdollFreeEnabled();
        Host.RunSeconds(0.5f);
        // Changing a ragdoll that still has strength gives a free ragdoll at 10 with no countdown
        // shown, which is animated again within 6 s.
        hero = Change();
        Assert.Equal(Character.CharState.CS_RAGDOLL_FREE, hero.charState);
        Assert.Equal(10f, hero.currStrength);
        Assert.False(hero.guiTimer.gameObject.activeSelf);
        Host.RunSeconds(6f);
        Assert.Equal(Character.CharState.CS_ANIM, hero.charState);
        TestGame.NoErrors();
    }
}
