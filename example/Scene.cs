/*
 * Holds the shared state and helpers that the other Scene parts use to build the game world in
 * code, plus the input and status entry points the console host calls. Load resets the engine,
 * sets which physics layers ignore each other, and hands Build to Host.LoadScene. Build runs the
 * part builders in a fixed order, because later parts look up by name the objects that earlier
 * ones created. Every object made through Make is registered by name in s_objects, which Find
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds in code what the game's Unity scene and prefabs would hold: cameras, GUI, controllers,
/// the tutorial steps, the Hero prefab, weapons, hats, skins and the location.
/// </summary>
public static partial class Scene
{
    public const int LayerIgnoreRaycast = 2, LayerChar = 8, LayerLocation = 9, LayerWeapon = 10, LayerWeaponNoChar = 15, LayerUI = 16;

    static Transform s_uiRoot;
    /// <summary>
    /// Filled by Make during Build. A later object with the same name replaces the earlier entry,
    /// so Find returns the last one made.
    /// </summary>
    static Dictionary<string, GameObject> s_objects;

    /// <summary>Resets the engine, reads the prefs file and loads the scene.</summary>
    public static void Load(string prefsPath, int seed = 0)
    {
        Host.PlayerPrefsPath = prefsPath;
        Host.Reset(seed);
        // Covers all 32 layers, LayerUI itself included, so UI colliders are excluded from
        // collisions with every layer.
        for (int layer = 0; layer < 32; layer++)
            Physics.IgnoreLayerCollision(LayerUI, layer);
        Physics.IgnoreLayerCollision(LayerWeaponNoChar, LayerChar);
        Physics.IgnoreLayerCollision(LayerWeapon, LayerWeapon);
        Physics.IgnoreLayerCollision(LayerWeapon, LayerWeaponNoChar);
        Physics.IgnoreLayerCollision(LayerWeaponNoChar, LayerWeaponNoChar);
        // Build is passed as a callback rather than called here, so it runs inside the scene load
        // that follows the reset.
        Host.LoadScene(Build);
        Host.RunFrames(1);
    }

    #region Helpers

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f, int layer = -1)
    {
        GameObject go = new GameObject(name);
        // With a parent, the object takes the parent's layer, which is how everything under the UI
        // root ends up on LayerUI. An explicit layer of 0 or more overrides this; the default of
        // -1 keeps it.
        if (parent != null)
        {
            go.transform.parent = parent;
            go.layer = parent.gameObject.layer;
        }
        if (layer >= 0)
            go.layer = layer;
        go.transform.localPosition = new Vector3(x, y, z);
        // s_objects is null until Build creates it, so objects made before that are not
        // registered.
        if (s_objects != null)
            s_objects[name] = go;
        return go;
    }

    static T Add<T>(GameObject go) where T : Component { return go.AddComponent<T>(); }

    static BoxCollider Box(GameObject go, float sx, float sy, float sz)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        return box;
    }

    static UILabel Label(string name, Transform parent, string text = "")
    {
        UILabel label = Add<UILabel>(Make(name, parent));
        label.text = text;
        return label;
    }

    static UIButtonMessage Button(string name, Transform parent, GameObject target, string function)
    {
        GameObject go = Make(name, parent);
        Box(go, 60f, 30f, 1f);
        Add<UISprite>(go);
        UIButtonMessage message = Add<UIButtonMessage>(go);
        message.target = target;
        message.functionName = function;
        return message;
    }

    static GameObject Asset(GameObject go, string resourcePath = null)
    {
        Host.MarkAsset(go);
        if (resourcePath != null)
            Host.AddResource(resourcePath, go);
        return go;
    }

    static T Controller<T>(string name) where T : Component { return Add<T>(Make(name)); }

    static Material NewMaterial(string name, params string[] properties) { return new Material(new Shader(name, properties)); }

    #endregion

    #region Host input

    public static GameObject Find(string name)
    {
        GameObject go;
        // Requires Build to have run, since s_objects is null before then. The object's bool
        // conversion must also hold, so an entry whose object no longer counts as alive gives
        // null.
        return s_objects.TryGetValue(name, out go) && go ? go : null;
    }

    public static bool Click(string name)
    {
        // Looks the name up through the engine rather than s_objects. Returns false when nothing
        // is found or UICamera.Click returns false.
        GameObject go = GameObject.Find(name);
        return go != null && UICamera.Click(go);
    }

    public static void Tap(float x, float y)
    {
        // Press and release fall on separate frames, so a tap costs two frames.
        Host.Touch(0, new Vector2(x, y));
        Host.RunFrames(1);
        Host.Release(0);
        Host.RunFrames(1);
    }

    public static void Swipe(float x1, float y1, float x2, float y2, int steps = 8)
    {
        Host.Touch(0, new Vector2(x1, y1));
        Host.RunFrames(1);
        // Moves in equal fractions of the way. For swipe 0 0 80 40 with 8 steps, the first move
        // goes to (10, 5) and the last to (80, 40), and the whole gesture runs 10 frames.
        for (int i = 1; i <= steps; i++)
        {
            Host.Touch(0, Vector2.Lerp(new Vector2(x1, y1), new Vector2(x2, y2), (float)i / steps));
            Host.RunFrames(1);
        }
        Host.Release(0);
        Host.RunFrames(1);
    }

    public static string Status()
    {
        StringBuilder sb = new StringBuilder();
        // Lists only enabled labels with text, each as parent name, slash, label name, colon and
        // text.
        foreach (UILabel label in UnityEngine.Object.FindObjectsOfType(typeof(UILabel)))
            if (label.enabled && label.text != "")
                sb.AppendLine((label.transform.parent != null ? label.transform.parent.name + "/" : "") + label.name + ": " + label.text);
        // Assumes the character, weapon and game controllers already exist. A null current weapon
        // is printed as none.
        Character character = CharacterChangeController.Instance.CurrentCharacter;
        Weapon weapon = WeaponController.Instance.GetCurrentWeapon();
        sb.AppendLine("character: " + character.charState + ", strength " + character.currStrength + " of " + character.strength);
        sb.AppendLine("weapon: " + (weapon != null ? weapon.name : "none"));
        sb.Append("game: " + GameController.Instance.Type + ", " + GameController.Instance.State);
        return sb.ToString();
    }

    #endregion

    static void Build()
    {
        // A fresh map is made on each load, and the order of the builders matters. Cameras create
        // s_uiRoot for the GUI, and the GUI creates the panels that the weapon and clothes buttons
        // go into. The tutorial then looks up buttons made by both the GUI and the prefabs.
        s_objects = new Dictionary<string, GameObject>();
        BuildControllers();
        BuildCameras();
        BuildGui();
        BuildPrefabs();
        BuildTutorial();
    }
}
