/*
 * Empty singleton component with no members beyond those of Singleton<WeaponAudio>.
 */
using UnityEngine;

public class WeaponAudio : Singleton<WeaponAudio> {
}
