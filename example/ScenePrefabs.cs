/*
 * Builds the prefab-like assets: the Hero with bones, skin mesh, decal targets, audio and effects;
 * four weapons, each with a store button; and the hats and skins with their clothes buttons.
 * Assets get resource paths through Asset. Buttons are placed into the weapons, hats and skins
 * panels made by the GUI builder, so BuildPrefabs must run after BuildGui. The button names it
 * creates, such as RopeButton, are the names the tutorial later finds.
 */
using System.Collections.Generic;
using UnityEngine;

public static partial class Scene
{
    /// <summary>
    /// Clips play once by default; only idle is made looping.
    /// </summary>
    static AnimationClip Clip(string name, float length, WrapMode mode = WrapMode.Once) { return new AnimationClip(name, length, mode); }

    static void BuildPrefabs()
    {
        Asset(Make("Pivot"), "AdditionalPrefabs/Pivot");
        BuildHero();
        BuildWeapons();
        BuildClothes();
    }

    static GameObject Bone(string name, Transform parent, float x, float y, float sx, float sy, float sz)
    {
        // Bones are kinematic and on LayerChar. Positions are local, so a child's coordinates add
        // to its parent's.
        GameObject bone = Make(name, parent, x, y, 0f, LayerChar);
        Box(bone, sx, sy, sz);
        Add<Rigidbody>(bone).isKinematic = true;
        Add<CharacterBone>(bone).layerLocation = LayerLocation;
        Add<Tweener>(bone);
        return bone;
    }

    /// <summary>A decal target on the given side of the bone, moved a little toward that side.</summary>
    static void Decal(GameObject bone, GameObject model, DecalSystem.SideDecal side)
    {
        // The explicit LayerIgnoreRaycast overrides the LayerChar the target would inherit from
        // its bone. The name joins the bone name, Decal and the side's enum name.
        DecalTarget target = Add<DecalTarget>(Make(bone.name + "Decal" + side, bone.transform, 0f, 0f, 0f, LayerIgnoreRaycast));
        target.target = bone.transform;
        target.model = model;
        target.sideDecal = side;
        // Left and right targets shift 0.06 along x, top targets shift 0.06 up, and any other side
        // stays at the bone's centre.
        float offsetX = side == DecalSystem.SideDecal.SD_LEFT ? -0.06f : side == DecalSystem.SideDecal.SD_RIGHT ? 0.06f : 0f;
        target.offsetTarget = new Vector3(offsetX, side == DecalSystem.SideDecal.SD_TOP ? 0.06f : 0f, 0f);
    }

    static void BuildHero()
    {
        GameObject hero = Asset(Make("Hero"), "Prefabs/Hero");
        Animation animation = Add<Animation>(hero);
        Character character = Add<Character>(hero);
        character.idleAnim = Clip("idle", 2f, WrapMode.Loop);
        character.idleSpeed = 1f;
        character.leftHitAnim = Clip("hit_left", 0.5f);
        character.rightHitAnim = Clip("hit_right", 0.5f);
        character.rndClips = new[] { Clip("scratch", 0.6f), Clip("yawn", 0.7f) };
        foreach (AnimationClip clip in new[] { character.idleAnim, character.leftHitAnim, character.rightHitAnim, character.rndClips[0], character.rndClips[1] })
            animation.AddClip(clip, clip.name);
        character.charMask = 1 << LayerChar;
        character.strength = 10f;
        character.slapAudioClip = new[] { new AudioClip("slap", 0.3f) };

        Add<AudioSource>(hero);
        CharacterAudio audio = Add<CharacterAudio>(hero);
        audio.hitClips = new[] { new AudioClip("ouch", 0.4f) };
        audio.dieClips = new[] { new AudioClip("faint", 1f) };
        audio.wakeUpClips = new[] { new AudioClip("wake_up", 0.8f) };
        Add<CharacterAnimation>(hero);
        Add<CharacterGenerateDecals>(hero);
        Add<RagdollToAnim>(hero);

        // The skin: a grid of vertices over the front of the body, for the decals.
        GameObject model = Make("Model", hero.transform);
        SkinnedMeshRenderer skin = Add<SkinnedMeshRenderer>(model);
        List<Vector3> vertices = new List<Vector3>();
        // Rows run from y 0 to 1.8 and columns from x -0.35 to 0.35, 0.05 apart, at z 0.12. That
        // places the grid just in front of the bone boxes, whose half-depth is at most 0.11.
        for (float y = 0f; y <= 1.8f; y += 0.05f)
            for (float x = -0.35f; x <= 0.35f; x += 0.05f)
                vertices.Add(new Vector3(x, y, 0.12f));
        skin.sharedMesh = new Mesh { name = "HeroMesh", vertices = vertices.ToArray() };
        skin.sharedMaterials = new[] { NewMaterial("Hero") };
        character.model = model;

        // With the hero at the origin, the pelvis is at height 0.95, the spine at 0.95 + 0.3 =
        // 1.25 and the head at 1.25 + 0.45 = 1.7. The arms hang from the spine at x ±0.32, and the
        // legs from the pelvis at x ±0.1.
        GameObject pelvis = Bone("Pelvis", hero.transform, 0f, 0.95f, 0.35f, 0.25f, 0.2f);
        GameObject spine = Bone("Spine", pelvis.transform, 0f, 0.3f, 0.4f, 0.35f, 0.22f);
        GameObject head = Bone("Head", spine.transform, 0f, 0.45f, 0.22f, 0.25f, 0.22f);
        Bone("ArmLeft", spine.transform, 0.32f, 0.05f, 0.25f, 0.1f, 0.1f);
        Bone("ArmRight", spine.transform, -0.32f, 0.05f, 0.25f, 0.1f, 0.1f);
        Bone("LegLeft", pelvis.transform, 0.1f, -0.45f, 0.12f, 0.5f, 0.12f);
        Bone("LegRight", pelvis.transform, -0.1f, -0.45f, 0.12f, 0.5f, 0.12f);
        character.pelvis = pelvis.transform;
        character.headBody = head.GetComponent<Rigidbody>();
        // These helper points use layer 0 explicitly so they do not take LayerChar from the bone.
        // The hat pivot sits 0.15 above the head centre, at a height of 1.85.
        character.hatPivot = Make("HatPivot", head.transform, 0f, 0.15f, 0f, 0).transform;
        character.targetHead = Make("TargetHead", head.transform, 0f, 0f, 0f, 0).transform;
        character.targetWeapon = Make("TargetWeapon", spine.transform, 0f, 0f, 0f, 0).transform;
        character.targetShowWeapon = Make("TargetShowWeapon", spine.transform, 0f, 0f, 0f, 0).transform;
        // Runs after all seven bones exist. The bone list is read once, and each bone gets one
        // target per SideDecal value.
        foreach (CharacterBone bone in hero.GetComponentsInChildren<CharacterBone>())
            foreach (DecalSystem.SideDecal side in System.Enum.GetValues(typeof(DecalSystem.SideDecal)))
                Decal(bone.gameObject, model, side);
        Add<Shadow>(Make("Shadow", hero.transform, 0f, 0.01f, 0f, 0));

        GameObject jointObject = Asset(Make("JointObject"));
        Add<SpringJoint>(jointObject);
        character.jointObject = Add<JointObject>(jointObject);

        character.particleHit = Effect("HitEffect", false);
        character.particleHitBloodFountain = Effect("BloodFountain", true);
    }

    static GameObject Effect(string name, bool withChild)
    {
        GameObject go = Asset(Make(name));
        Add<ParticleSystem>(go).duration = 0.5f;
        // Effects start inactive, with auto-destruct set to deactivate only. The blood fountain
        // gets an extra child system lasting 0.8 instead of 0.5.
        Add<CFX_AutoDestructShuriken>(go).OnlyDeactivate = true;
        if (withChild)
            Add<ParticleSystem>(Make(name + "Drops", go.transform)).duration = 0.8f;
        go.SetActive(false);
        return go;
    }

    static Weapon MakeWeapon(string name, Weapon.WeaponType type, int price, float size)
    {
        // Each weapon is a cube of the given size on LayerWeapon with a kinematic body, registered
        // under Weapons/ plus its name.
        GameObject go = Asset(Make(name, null, 0f, 0f, 0f, LayerWeapon), "Weapons/" + name);
        Box(go, size, size, size);
        Add<Rigidbody>(go).isKinematic = true;
        Weapon weapon = Add<Weapon>(go);
        weapon.type = type;
        weapon.price = price;
        return weapon;
    }

    static void BuildWeapons()
    {
        List<Weapon> weapons = new List<Weapon>();

        Weapon ball = MakeWeapon("Ball", Weapon.WeaponType.WT_THROW, 0, 0.2f);
        Add<WeaponBehavior>(ball.gameObject).damage = 1f;
        weapons.Add(ball);

        Weapon knife = MakeWeapon("Knife", Weapon.WeaponType.WT_THROW, 150, 0.15f);
        WeaponStuckBehavior stuck = Add<WeaponStuckBehavior>(knife.gameObject);
        stuck.weapon = knife;
        stuck.damage = 2f;
        stuck.isBloodFountain = true;
        weapons.Add(knife);

        Weapon gun = MakeWeapon("Gun", Weapon.WeaponType.WT_SHOOT, 300, 0.2f);
        GameObject bullet = Asset(Make("Bullet", null, 0f, 0f, 0f, LayerWeapon));
        // Bullets are spheres of radius 0.03 whose body keeps its default settings.
        Add<SphereCollider>(bullet).radius = 0.03f;
        Add<Rigidbody>(bullet);
        gun.bulletPrefab = Add<WeaponBullet>(bullet);
        gun.bulletPrefab.damage = 0.5f;
        gun.bulletPrefab.speed = 6f;
        gun.muzzle = Make("Muzzle", gun.transform, 0f, 0f, 0.15f).transform;
        weapons.Add(gun);

        Weapon rope = MakeWeapon("Rope", Weapon.WeaponType.WT_JOINT, 0, 0.05f);
        // Only the rope gets a non-kinematic body, a hinge joint, and a kinematic end point 0.5
        // above it.
        rope.rigidbody.isKinematic = false;
        rope.m_jointToCharacter = Add<HingeJoint>(rope.gameObject);
        rope.m_secondtJoint = Make("RopeEnd", rope.transform, 0f, 0.5f, 0f);
        Add<Rigidbody>(rope.m_secondtJoint).isKinematic = true;
        rope.ropeLength = 0.8f;
        weapons.Add(rope);

        Transform panel = Find("WeaponsPanel").transform;
        foreach (Weapon weapon in weapons)
        {
            // Button objects are named after the weapon plus Button, such as RopeButton. A price
            // of 0, as for Ball and Rope, marks the button as free.
            GuiWeaponButton button = Add<GuiWeaponButton>(BuyButton(weapon.name, panel));
            button.weapon = weapon;
            button.name = weapon.name;
            button.m_isFree = weapon.price == 0;
        }
    }

    static void BuildClothes()
    {
        GameObject cap = Asset(Make("Cap"), "Clothes/Hats/Cap");
        Make("CapMesh", cap.transform);
        GameObject tophat = Asset(Make("Tophat"), "Clothes/Hats/Tophat");
        GameObject tophatBone = Make("TophatBone", tophat.transform);
        Add<Rigidbody>(tophatBone).isKinematic = true;
        // The top hat carries a kinematic bone with a fixed joint; the cap has only a mesh child.
        Add<FixedJoint>(tophatBone);
        ClothesButton("Cap", cap, GuiClothesButton.ItemType.HAT, 50, "HatsPanel");
        ClothesButton("Tophat", tophat, GuiClothesButton.ItemType.HAT, 5000, "HatsPanel");

        foreach (string skinName in new[] { "Zombie", "Robot" })
        {
            GameObject skin = Asset(Make(skinName), "Clothes/Skins/" + skinName);
            Add<CharacterSkin>(skin).m_material = NewMaterial(skinName);
            // Each skin gets a material named after the skin and costs 200.
            ClothesButton(skinName, skin, GuiClothesButton.ItemType.SKIN, 200, "SkinsPanel");
        }
    }

    /// <summary>A store button with the Caption, Price and View children that GuiBayButton reads.</summary>
    static GameObject BuyButton(string name, Transform parent)
    {
        GameObject go = Make(name + "Button", parent);
        Box(go, 60f, 60f, 1f);
        // Every buy button has children named Caption, Price and View, so s_objects keeps only the
        // last of each name. These children are reached through their button instead.
        Label("Caption", go.transform);
        Label("Price", go.transform);
        Add<UISprite>(Make("View", go.transform));
        return go;
    }

    static void ClothesButton(string name, GameObject item, GuiClothesButton.ItemType type, int price, string panel)
    {
        // The panel must already exist under that name; HatsPanel and SkinsPanel come from the
        // store tabs.
        GuiClothesButton button = Add<GuiClothesButton>(BuyButton(name, Find(panel).transform));
        button.itemPrefab = item;
        button.itemType = type;
        button.realPrice = price;
        button.name = name;
    }
}
