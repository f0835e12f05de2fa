/*
 * Creates the controller objects that later builders rely on, each a root object holding one
 * component, and tunes the weapon, screen-collider, decal, emitter and mini-game settings. The
 * location, decals, sparks and falling axe are built as marked assets and handed to controllers
 * through their fields. It also sets up the camera rig, the UI camera and the UI root.
 * BuildControllers runs before BuildCameras, so nothing here is parented to the UI root.
 */
using UnityEngine;

public static partial class Scene
{
    static void BuildControllers()
    {
        Controller<EventManager>("EventManager");
        Controller<AudioSystem>("AudioSystem");
        Controller<SaveController>("SaveController");
        // Names Hero, the object and resource path that BuildHero creates.
        Controller<CharacterChangeController>("CharacterChangeController").startCharacterName = "Hero";
        Controller<ClothesController>("ClothesController").m_isEnabled = true;
        Controller<InAppPurchaseController>("InAppPurchaseController");
        Controller<WeaponAudio>("WeaponAudio");
        Controller<AdsExtrasController>("AdsExtrasController");
        Controller<ChartboostController>("ChartboostController");
        Controller<TapjoyController>("TapjoyController");
        Controller<FlurryController>("FlurryController");
        Controller<FacebookController>("FacebookController");
        // Placed at (0, 1, 8) and turned 180 degrees about Y, the same local position the main
        // camera gets under the rig.
        Add<CameraInit>(Make("CameraTarget", null, 0f, 1.0f, 8f)).transform.eulerAngles = new Vector3(0f, 180f, 0f);
        Find("CameraTarget").tag = "CameraTarget";

        WeaponController weapons = Controller<WeaponController>("WeaponController");
        weapons.minDistToCharacter = 0.6f;
        weapons.layerChar = LayerChar;
        weapons.layerWeaponNoCollideChar = LayerWeaponNoChar;
        weapons.layerLocation = LayerLocation;
        weapons.marginBorderLeft = weapons.marginBorderRight = weapons.marginBorderTop = 0.2f;
        weapons.marginBorderBottom = 0.3f;
        weapons.marginShotWeaponBorderLeft = weapons.marginShotWeaponBorderRight = weapons.marginShotWeaponBorderTop = 0.3f;
        weapons.createWeaponPositionZ = 0.5f;
        weapons.m_maxLimitSniperDirection = new Vector3(0.5f, 0.5f, 0.2f);
        weapons.m_minLimitSniperDirection = new Vector3(-0.5f, -0.5f, -1f);
        weapons.m_sniperRangeIncreaseForceOnY = new Vector2(1f, 2f);

        ScreenColliders screen = Controller<ScreenColliders>("ScreenColliders");
        screen.enabled = false;
        screen.numLocationLayer = LayerLocation;
        screen.leftFactor = screen.rigthFactor = screen.topFactor = 0.05f;
        // The top body sits 3 above the origin and is 20 wide. The default side bodies sit at x
        // 3.6 and -3.6, all on LayerLocation, which matches the weapon controller's layerLocation.
        GameObject top = Make("ScreenBodyTop", screen.transform, 0f, 3f, 0f, LayerLocation);
        Box(top, 20f, 1f, 4f);
        screen.bodyTop = top;
        screen.bodyLeft = Make("DefaultBodyLeft", screen.transform, 3.6f, 1f, 0f, LayerLocation);
        screen.bodyRight = Make("DefaultBodyRight", screen.transform, -3.6f, 1f, 0f, LayerLocation);
        Box(screen.bodyLeft, 1f, 10f, 4f);
        Box(screen.bodyRight, 1f, 10f, 4f);

        GameObject location = Asset(Make("Location"));
        // The location asset repeats the side bodies at x ±3.6 and adds a floor 0.5 below the
        // origin.
        Box(Make("ScreenBodyLeft", location.transform, 3.6f, 1f, 0f, LayerLocation), 1f, 10f, 4f);
        Box(Make("ScreenBodyRight", location.transform, -3.6f, 1f, 0f, LayerLocation), 1f, 10f, 4f);
        Box(Make("ScreenBodyBottom", location.transform, 0f, -0.5f, 0f, LayerLocation), 20f, 1f, 4f);
        Controller<LoadLocation>("LoadLocation").locationPrefab = location;

        DecalSystem decals = Controller<DecalSystem>("DecalSystem");
        decals.isEnabled = true;
        // A one-bit mask for LayerChar: 1 << 8 is 256.
        decals.characterMask = 1 << LayerChar;
        decals.maxDecals = 35;
        GameObject decalsPrefab = Asset(Make("Decals"));
        DS_SkinnedDecals skinned = Add<DS_SkinnedDecals>(decalsPrefab);
        skinned.uvRectangles = new Edelweiss.DecalSystem.UVRectangle[] { new Edelweiss.DecalSystem.UVRectangle(), new Edelweiss.DecalSystem.UVRectangle() };
        GameObject decalsRenderer = Make("DecalsRenderer", decalsPrefab.transform);
        Add<SkinnedMeshRenderer>(decalsRenderer);
        skinned.SkinnedDecalsMeshRenderers = new[] { Add<Edelweiss.DecalSystem.SkinnedDecalsMeshRenderer>(decalsRenderer) };
        decals.decalsPrefab = decalsPrefab;

        EmitterManager emitters = Controller<EmitterManager>("EmitterManager");
        emitters.maxCountEmitters = 3;
        emitters.emitter = Asset(Make("Sparks"));
        Add<ParticleEmitter>(emitters.emitter);

        // The object name ragdoll is the name the GUI looks up with Find and the name the
        // mini-game button uses.
        MiniGameController ragdoll = Controller<MiniGameController>("ragdoll");
        ragdoll.interval = 0.8f;
        GameObject fall = Asset(Make("FallingAxe", null, 0f, 0f, 0f, LayerWeapon));
        // A trigger box on LayerWeapon, which Load set to ignore other LayerWeapon and
        // LayerWeaponNoChar colliders.
        Box(fall, 0.2f, 0.3f, 0.2f).isTrigger = true;
        WeaponFall weaponFall = Add<WeaponFall>(fall);
        weaponFall.speed = 2f;
        weaponFall.speedRotate = new Vector3(0f, 0f, 1f);
        weaponFall.minSpeedRotate = 90f;
        weaponFall.maxSpeedRotate = 180f;
        ragdoll.weaponPrefabs = new[] { weaponFall };
    }

    static void BuildCameras()
    {
        CameraController rig = Controller<CameraController>("CameraRig");
        rig.m_minPosition = new Vector3(0f, 0f, -3f);
        rig.m_maxPosition = new Vector3(0f, 0f, 0.5f);
        rig.m_distantionToTurnCamera = 0.5f;
        rig.m_minAngle = 10f;
        rig.m_maxAngle = 350f;
        rig.m_isCorrectedScreenColliders = true;
        rig.m_turnTransform = Make("TurnPivot", rig.transform).transform;
        // The main camera hangs under the turn pivot, so turning the pivot swings it around the
        // rig. Its local position (0, 1, 8) matches CameraTarget.
        GameObject main = Make("Main Camera", rig.m_turnTransform, 0f, 1f, 8f);
        main.tag = "MainCamera";
        Add<Camera>(main);
        Add<CamFollow>(main);

        // Placed at x 1000, far from the world near the origin, and set to render only LayerUI: 1
        // << 16 is 65536.
        GameObject uiCamera = Make("UICamera", null, 1000f, 0f, -10f, LayerUI);
        uiCamera.tag = "UICamera";
        Camera camera = Add<Camera>(uiCamera);
        camera.orthographic = true;
        camera.orthographicSize = 320f;
        camera.cullingMask = 1 << LayerUI;
        Add<UICamera>(uiCamera);
        // The UI root shares the UI camera's x and layer, and every UI object made under it
        // inherits LayerUI through Make.
        s_uiRoot = Make("UI Root", null, 1000f, 0f, 0f, LayerUI).transform;
    }
}
