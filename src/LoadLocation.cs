using UnityEngine;

/// <summary>
/// Starts the game: places the camera, loads the character, lays the location's screen bodies,
/// starts the briefing or play, and switches sound on.
/// </summary>
public class LoadLocation : MonoBehaviour
{
    public GameObject locationPrefab;

    private void Start()
    {
        Singleton<CameraController>.Instance.InitCamera();
        Singleton<CharacterChangeController>.Instance.Load();

        // The screen colliders start after the character's joint objects, which learn their drag
        // limits from the event raised in ScreenColliders.Start.
        ScreenColliders screenColliders = Singleton<ScreenColliders>.Instance;
        screenColliders.InitGeom((GameObject)Instantiate(locationPrefab));
        screenColliders.enabled = true;

        Singleton<BriefingController>.Instance.Init();
        Singleton<AudioSystem>.Instance.IsEnabled = true;
    }
}
