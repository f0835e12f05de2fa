/*
 * Checks the scene's effect and helper components inside the simulated host. Each test resets the
 * game with TestGame.Empty and builds its objects inside Host.LoadScene, so their startup runs as
 * part of a scene load. It then advances whole frames or seconds and asserts on the resulting
 * state. The static builders at the top create objects, renderers, particle systems, a
 * self-removing effect and an image button, and the tests reuse them. Timing checks usually
 * bracket an expected moment with one run just before it and one just after, so acting too early
 * or too late both fail.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class EffectTests
{
    /// <summary>
    /// Creates a named object and parents it when parent is given; a null parent leaves it at the
    /// scene root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Adds a mesh renderer whose shared material list holds only m, so a later read of
    /// renderer.material refers to that single slot.
    /// </summary>
    static Renderer Rend(GameObject go, Material m)
    {
        Renderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterials = new[] { m };
        return r;
    }

    /// <summary>
    /// Adds a particle system with the given duration but does not start it; callers that need it
    /// running call Play themselves.
    /// </summary>
    static ParticleSystem Ps(GameObject go, float duration)
    {
        ParticleSystem p = go.AddComponent<ParticleSystem>();
        p.duration = duration;
        return p;
    }

    /// <summary>
    /// The root system lasts 0.2 s and the child Drops system 1.2 s, so the auto-destruct component
    /// must wait for the longer child before acting; onlyDeactivate chooses between deactivating
    /// and destroying the effect.
    /// </summary>
    static GameObject Effect(bool onlyDeactivate)
    {
        GameObject go = Make("Effect");
        Ps(go, 0.2f).Play();
        Ps(Make("Drops", go), 1.2f).Play();
        go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        return go;
    }

    /// <summary>
    /// All three sprites start as play, and the mini-game component is set to closed or open; the
    /// setup test checks which sprites it swaps to the lock names.
    /// </summary>
    static UIImageButton Button(bool isClosed)
    {
        GameObject go = Make("Button");
        UIImageButton b = go.AddComponent<UIImageButton>();
        b.normalSprite = b.hoverSprite = b.pressedSprite = "play";
        GuiMiniGameButton m = go.AddComponent<GuiMiniGameButton>();
        m.isClosed = isClosed;
        m.normalSpriteCloseName = "lock";
        m.pressedSpriteCloseName = "lockDown";
        return b;
    }

    [Fact]
    public void DestroyerFadesTheCutoffOrDestroysAtOnce()
    {
        TestGame.Empty();
        Destroyer now = null, fade = null;
        Host.LoadScene(() =>
        {
            now = Make("Now").AddComponent<Destroyer>();
            fade = Make("Fade").AddComponent<Destroyer>();
            fade.isDestroyImmediately = false;
            Rend(fade.gameObject, new Material(new Shader("Fade", "_Cutoff")));
        });
        // One frame lets both components finish starting before Destroy is requested.
        Host.RunFrames(1);
        now.Destroy();
        fade.Destroy();
        Host.RunSeconds(0.5f);
        // Unity's overloaded equality reports a destroyed object as null even though the C#
        // reference is still held, which is how destruction is observed here and below.
        Assert.True(now == null);
        // Half a second into the fade the cutoff must lie between 0.45 and 0.55, and by 1.05 s in
        // total the object must be gone, while the default immediate mode removed Now at once.
        Assert.InRange(fade.renderer.material.GetFloat("_Cutoff"), 0.45f, 0.55f);
        Host.RunSeconds(0.55f);
        Assert.True(fade == null);
    }

    [Fact]
    public void EmitterManagerReusesOnlyIdleEmitters()
    {
        TestGame.Empty();
        EmitterManager pool = null;
        Host.LoadScene(() =>
        {
            pool = Make("Pool").AddComponent<EmitterManager>();
            pool.maxCountEmitters = 2;
            pool.emitter = Host.MarkAsset(Make("Sparks"));
            pool.emitter.AddComponent<ParticleEmitter>().maxEnergy = 1f;
        });
        // Two plays fill both slots of the pool of 2; the third play, at 0.5 s, finds both
        // emitters still inside their 1 s particle energy, so neither of them may be moved.
        pool.Play(Vector3.one);
        pool.Play(Vector3.up);
        Host.RunSeconds(0.5f);
        pool.Play(Vector3.right);
        Object[] e = Object.FindObjectsOfType(typeof(ParticleEmitter));
        Assert.Equal(Vector3.one, ((Component)e[0]).transform.position);
        Assert.Equal(Vector3.up, ((Component)e[1]).transform.position);
        // At 1.1 s the first emitter has outlived its 1 s energy, so the next play reuses it at
        // the new position.
        Host.RunSeconds(0.6f);
        pool.Play(Vector3.right);
        Assert.Equal(Vector3.right, ((Component)e[0]).transform.position);
    }

    [Fact]
    public void ParticleEffectsGoWhenTheirSystemsEnd()
    {
        TestGame.Empty();
        GameObject particle = null, destroyed = null, deactivated = null, parent = null, child = null;
        Host.LoadScene(() =>
        {
            particle = Make("Particle");
            Ps(particle, 0.5f);
            particle.AddComponent<Particle>();
            destroyed = Effect(false);
            deactivated = Effect(true);
            parent = Make("Parent");
            parent.AddComponent<CFX_AutodestructWhenNoChildren>();
            child = Make("Child", parent);
        });
        // At 0.3 s the 0.5 s system is still running and the parent still has its child, so both
        // must survive.
        Host.RunSeconds(0.3f);
        Assert.False(particle == null || parent == null);
        // Removing the child is what leaves the parent empty; by 0.6 s the parent must have
        // removed itself, and the Particle object must be gone after its 0.5 s system ended.
        Object.Destroy(child);
        Host.RunSeconds(0.3f);
        Assert.True(particle == null);
        Assert.True(parent == null);
        // At 1.4 s both effects must still be untouched although their 1.2 s child system has
        // ended; between 1.4 s and 1.6 s one is destroyed and the other only deactivated.
        Host.RunSeconds(0.8f);
        Assert.True(destroyed != null && deactivated.activeSelf);
        Host.RunSeconds(0.2f);
        Assert.True(destroyed == null);
        // A child's activeSelf does not change when its parent is deactivated, so this checks that
        // the Drops child was deactivated itself.
        Assert.False(deactivated == null || deactivated.activeSelf || deactivated.transform.GetChild(0).gameObject.activeSelf);
        TestGame.NoErrors();
    }

    [Fact]
    public void RenderQueueSetsTheAssignedRendererElseItsOwn()
    {
        TestGame.Empty();
        Material shared = new Material(new Shader("Diffuse"));
        Renderer assigned = null, own = null, other = null;
        Host.LoadScene(() =>
        {
            assigned = Rend(Make("Assigned"), shared);
            own = Rend(Make("Own"), shared);
            RenderQueue q = own.gameObject.AddComponent<RenderQueue>();
            q.rendererObject = assigned;
            q.queueIndex = 3100;
            other = Rend(Make("Other"), shared);
            other.gameObject.AddComponent<RenderQueue>().queueIndex = 3200;
        });
        // Reading .material gives each renderer its own copy, so the three queues are independent
        // despite the shared material. Own's component targets Assigned, so Own keeps the default
        // 2000, while Other has no target and sets its own renderer.
        Assert.Equal(3100, assigned.material.renderQueue);
        Assert.Equal(3200, other.material.renderQueue);
        Assert.Equal(2000, own.material.renderQueue);
    }

    [Fact]
    public void EditorHelpersBlinkSampleMeasureAndCapture()
    {
        TestGame.Empty();
        // Deleting the file first makes the later File.Exists check prove that this run wrote it
        // from capture.path and capture.name.
        string file = Path.GetTempPath() + "effect-shot.png";
        File.Delete(file);
        SetAnim anim = null;
        Angle angle = null;
        GameObject point = null;
        Host.LoadScene(() =>
        {
            point = Make("Point");
            point.SetActive(false);
            RecordAnimation record = Make("Record").AddComponent<RecordAnimation>();
            record.Point = point;
            record.Speed = 0.5f;
            anim = Make("Anim").AddComponent<SetAnim>();
            anim.clip = new AnimationClip("Walk", 2f) { frameRate = 24f };
            anim.time = 0.5f;
            angle = Make("Watcher").AddComponent<Angle>();
            angle.target = Make("Target");
            ScreenCapture capture = Make("Capture").AddComponent<ScreenCapture>();
            capture.path = Path.GetTempPath();
            capture.name = "effect-shot";
            capture.Capture = true;
        });
        angle.target.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        angle.transform.position = new Vector3(0f, -2f, 0f);
        Host.RunFrames(1);
        // A clip time of 0.5 s at 24 frames per second gives frame 12.
        Assert.Equal(12, anim.frame);
        // With the target turned 90° about z and the watcher 2 units below it, the measured angle
        // must be near 0 and the dot product 1.
        Assert.InRange(angle.agnle, 0f, 0.1f);
        Assert.Equal(1f, angle.dot, 3);
        // Point starts inactive and is active after the first frame, inactive after the second,
        // and still inactive 0.45 s later. It is active again by 0.55 s, which matches the 0.5 s
        // Speed.
        Assert.True(point.activeSelf);
        Host.RunFrames(1);
        Assert.False(point.activeSelf);
        Host.RunSeconds(0.45f);
        Assert.False(point.activeSelf);
        Host.RunSeconds(0.1f);
        Assert.True(point.activeSelf);
        Assert.True(File.Exists(file));
        // Several frames ran after Capture was set, yet only one screenshot call may be logged.
        Assert.Single(TestGame.Log.FindAll(l => l.StartsWith("CaptureScreenshot")));
    }

    [Fact]
    public void SetupComponentsPlaceObjectsRemoveThemselvesAndLoadTheScene()
    {
        TestGame.Empty();
        List<string> loads = new List<string>();
        // Routing level loads into the list records the requested scene name instead of switching
        // scenes; the handler is cleared before the final assert.
        Host.LoadLevelHandler = loads.Add;
        GameObject detached = null, gui = null, other = null, ui = null, core = null;
        UIImageButton closed = null, open = null;
        Host.LoadScene(() =>
        {
            GameObject holder = Make("Holder");
            detached = Make("Detached", holder);
            detached.AddComponent<DeparentOnAwake>();
            ui = Make("UICamera");
            ui.tag = "UICamera";
            gui = Make("Gui", holder);
            gui.layer = 8;
            other = Make("Other", ui);
            core = Make("CoreGUI");
            LoadCoreGUI load = core.AddComponent<LoadCoreGUI>();
            load.objects = new[] { gui, other };
            load.guiLayer = 8;
            gui.AddComponent<UISprite>();
            gui.AddComponent<GuiMakePixelPerfect>();
            closed = Button(true);
            open = Button(false);
            Make("Loader").AddComponent<LoadScene>().sceneName = "Main";
        });
        Host.RunFrames(1);
        // DeparentOnAwake detaches its object and then removes itself.
        Assert.Null(detached.transform.parent);
        Assert.True(detached.GetComponent<DeparentOnAwake>() == null);
        // Gui is on the listed guiLayer 8 and goes under the object tagged UICamera. Other is on
        // the default layer and is detached to the root, even though it started under UICamera.
        Assert.Same(ui.transform, gui.transform.parent);
        Assert.Null(other.transform.parent);
        // LoadCoreGUI destroys its own object once it has placed everything, and
        // GuiMakePixelPerfect removes itself after one frame.
        Assert.True(core == null);
        Assert.True(gui.GetComponent<GuiMakePixelPerfect>() == null);
        // The closed button swaps its normal and hover sprites to lock and its pressed sprite to
        // lockDown; the open button keeps play.
        Assert.Equal("lock lock lockDown play", closed.normalSprite + " " + closed.hoverSprite + " " + closed.pressedSprite + " " + open.pressedSprite);
        // The load must not happen by 0.15 s and must have happened by 0.25 s.
        Host.RunSeconds(0.15f);
        Assert.Empty(loads);
        Host.RunSeconds(0.1f);
        Host.LoadLevelHandler = null;
        Assert.Equal(new[] { "Main" }, loads);
        TestGame.NoErrors();
    }

    [Fact]
    public void TweenerReturnsToTheSourcePoseAndWaitsForAllTweens()
    {
        TestGame.Empty();
        Tweener tweener = null;
        GameObject parent = null, source = null;
        Host.LoadScene(() =>
        {
            parent = Make("Parent");
            source = Make("Source");
            tweener = Make("Bone", parent).AddComponent<Tweener>();
            tweener.gameObject.AddComponent<Rigidbody>();
        });
        source.transform.position = new Vector3(1f, 2f, 0f);
        source.transform.eulerAngles = new Vector3(0f, 0f, 90f);
        int completed = 0;
        tweener.OnComplete = () => completed++;
        tweener.offset = Vector3.up;
        // Calculate captures the pose to return to from the source as it is now: (1,2,0) plus the
        // up offset gives the expected (1,3,0), and the 90° z rotation is kept.
        tweener.Calculate(source.transform);
        tweener.Play();
        // This 1.5 s move of the source outlasts the tweener's own motion, so OnComplete must wait
        // for every running tween. The move also happens after Calculate, which is why the tweener
        // still lands at (1,3,0).
        iTween.MoveTo(source, new Hashtable { { "position", Vector3.zero }, { "time", 1.5f } });
        // Play makes the body kinematic and detaches it from its parent until RetrieveParent is
        // called.
        Assert.True(tweener.rigidbody.isKinematic);
        Assert.Null(tweener.transform.parent);
        Host.RunSeconds(1.1f);
        Assert.True(Vector3.Distance(new Vector3(1f, 3f, 0f), tweener.transform.position) < 0.001f);
        Assert.Equal(90f, tweener.transform.eulerAngles.z, 2);
        Assert.Equal(0, completed);
        Host.RunSeconds(0.5f);
        Assert.Equal(1, completed);
        tweener.RetrieveParent();
        Assert.Same(parent.transform, tweener.transform.parent);
        // Stop right after Play must clear every tween, make the body non-kinematic again and skip
        // OnComplete, so the count stays 1.
        tweener.Play();
        tweener.Stop();
        Host.RunSeconds(1f);
        Assert.Empty(iTween.tweens);
        Assert.False(tweener.rigidbody.isKinematic);
        Assert.Equal(1, completed);
    }

    /// <summary>
    /// Drags toward a far point once per frame for 60 frames, so the joint has time to reach
    /// whatever limit holds it, and returns where it ended.
    /// </summary>
    static Vector3 DragFar(JointObject joint, float x, float y)
    {
        for (int i = 0; i < 60; i++)
        {
            joint.Drag(new Vector3(x, y, 0f));
            Host.RunFrames(1);
        }
        return joint.transform.position;
    }

    [Fact]
    public void HeroJointObjectsAreDraggedOnlyInsideTheScreenBodies()
    {
        TestGame.Start();
        ScreenColliders s = ScreenColliders.Instance;
        JointObject joint = TestGame.Hero.m_jointObjects[0];
        // A far up-left drag must stop at MinPositionX - 0.1 and MaxPositionY - 0.1, and a far
        // down-right drag at MaxPositionX + 0.1 and MinPositionY + 0.1, however far the pointer
        // goes.
        Vector3 p = DragFar(joint, -5000f, 5000f);
        Assert.Equal(s.MinPositionX() - 0.1f, p.x, 3);
        Assert.Equal(s.MaxPositionY() - 0.1f, p.y, 3);
        p = DragFar(joint, 6000f, -5000f);
        Assert.Equal(s.MaxPositionX() + 0.1f, p.x, 3);
        Assert.Equal(s.MinPositionY() + 0.1f, p.y, 3);
        TestGame.NoErrors();
    }

    [Fact]
    public void ScreenCollidersTakeTheLocationBodiesAndClampInside()
    {
        TestGame.Start();
        ScreenColliders s = ScreenColliders.Instance;
        Assert.Equal("ScreenBodyLeft ScreenBodyRight ScreenBodyBottom", s.bodyLeft.name + " " + s.bodyRight.name + " " + s.bodyBottom.name);
        // The four margins are taken as left, right, top and bottom. A point beyond both upper
        // limits lands at the limit minus the matching factor and margin, and z passes through
        // unchanged.
        Vector3 c = s.CorrectPoisition(new Vector3(50f, 50f, 7f), 0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new Vector3(s.MinPositionX() - s.leftFactor - 0.1f, s.MaxPositionY() - s.topFactor - 0.3f, 7f), c);
        c = s.CorrectPoisition(new Vector3(-50f, -50f, 7f), 0.1f, 0.2f, 0.3f, 0.4f);
        Assert.Equal(new Vector3(s.MaxPositionX() + s.rigthFactor + 0.2f, s.MinPositionY() + 0.4f, 7f), c);
        // A top margin of 50 pushes the upper bound below the lower one, and the result equals the
        // lower bound, so the bottom clamp wins.
        Assert.Equal(s.MinPositionY() + 0.4f, s.CorrectPoisition(Vector3.zero, 0f, 0f, 50f, 0.4f).y);
        // A point already inside, with the default margins, is returned unchanged.
        Assert.Equal(new Vector3(0.5f, 1f, 0f), s.CorrectPoisition(new Vector3(0.5f, 1f, 0f)));
        TestGame.NoErrors();
    }
}
