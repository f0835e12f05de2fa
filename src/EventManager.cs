/*
 * Static events for bullets, mini-game changes, screen colliders, character loading and weapon
 * joints. Each event starts as a no-op delegate, so the Notify methods invoke it without a null
 * check.
 */
using UnityEngine;
using System;

public class EventManager : Singleton<EventManager> {

	public static Action<WeaponBullet>			OnCreatedBullet = (a) => {};
	/// <summary>
	/// An empty string signals a return to the kicking game; GameController sends "ragdoll" for the
	/// ragdoll mini-game.
	/// </summary>
	public static Action<string> 				OnChangedMiniGame = (a) => {};
	public static Action						OnLoadedScreenColliders = () => {};
	public static Action<Character>				OnLoadedCharacter = (a) => {};
	public static Action<Weapon>				OnCreatedJointsWeapon = (a) => {};
	public static Action<Weapon>				OnJointsWeaponAttachToScene = (a) => {};

	public static void NotifyLoadedCharacter(Character character) {
		OnLoadedCharacter(character);
	}

	public static void NotifyCreatedBullet(WeaponBullet bullet) {
		OnCreatedBullet(bullet);
	}

	public static void NotifyChangedMiniGame(string message) {
		OnChangedMiniGame(message);
	}
	
	public static void NotifyLoadedScreenColliders() {
		OnLoadedScreenColliders();
	}

	public static void NotifyCreatedJointsWeapon(Weapon weapon) {
		OnCreatedJointsWeapon(weapon);
	}

	public static void NotifyJointsWeaponAttachToScene(Weapon weapon) {
		OnJointsWeaponAttachToScene(weapon);
	}
}
