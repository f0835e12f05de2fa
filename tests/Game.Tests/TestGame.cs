using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Loads the example's scene with the given saved prefs; the tutorial is done unless a test says
/// otherwise.
/// </summary>
public static class TestGame
{
    public static string PrefsPath = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
    public static readonly List<string> Log = new List<string>();

    public static void Start(params string[] prefs)
    {
        File.WriteAllLines(PrefsPath, prefs.Length > 0 ? prefs : new[] { "WasBriefing=1" });
        Log.Clear();
        Host.Output = Log.Add;
        Scene.Load(PrefsPath);
    }

    /// <summary>An empty engine for tests of single components.</summary>
    public static void Empty()
    {
        Log.Clear();
        Host.Output = Log.Add;
        Host.PlayerPrefsPath = null;
        Host.Reset();
    }

    /// <summary>Fails with the first error or exception the game logged.</summary>
    public static void NoErrors()
    {
        Assert.True(Host.Errors.Count == 0, Host.Errors.Count > 0 ? Host.Errors[0] : "");
    }

    public static Character Hero { get { return CharacterChangeController.Instance.CurrentCharacter; } }

    public static Vector2 ScreenOf(Transform t) { return Camera.main.WorldToScreenPoint(t.position); }
}
