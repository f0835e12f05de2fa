using UnityEngine;

/// <summary>
/// Saved choices: the weapon name and whether ads are shown. The saved ads flag is applied at start.
/// </summary>
public class SaveController : Singleton<SaveController>
{
    public bool IsEnableAds
    {
        get { return PlayerPrefs.GetInt("IsEnableAds", 1) == 1; }
        set
        {
            PlayerPrefs.SetInt("IsEnableAds", value ? 1 : 0);
            Singleton<ChartboostController>.Instance.IsEnabled = value;
            Singleton<MoceanController>.Instance.IsEnabled = value;
        }
    }

    private void Start()
    {
        IsEnableAds = IsEnableAds;
    }

    public void SaveWeaponName(string name)
    {
        PlayerPrefs.SetString("WeaponName", name);
    }

    public string GetWeaponName()
    {
        return PlayerPrefs.GetString("WeaponName", string.Empty);
    }
}
