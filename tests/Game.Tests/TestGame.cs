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

    public static void Start(params string[] prefs)
    {
        File.WriteAllLines(PrefsPath, prefs.Length > 0 ? prefs : new[] { "WasBriefing=1" });
        Scene.Load(PrefsPath);
    }

    /// <summary>An empty engine for tests of single components.</summary>
    public static void Empty()
    {
        Host.PlayerPrefsPath = null;
        Host.Reset();
    }

    public static Character Hero { get { return CharacterChangeController.Instance.CurrentCharacter; } }

    public static Vector2 ScreenOf(Transform t) { return Scene.ScreenOf(t.position); }
}
