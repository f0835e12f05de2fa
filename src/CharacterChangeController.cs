/*
 * Spawns the hero from a prefab and wires its head and weapon anchors into the weapon controller.
 * It then announces the new character through a static event and the event manager. SaveCharacter
 * stores position, state, strength and recovery timer, and RestoreCharacter reapplies them. The
 * first RestoreCharacter call only marks the character as loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterChangeController : Singleton<CharacterChangeController> {

	public string startCharacterName;
	public Character[] characterPrefabs;

	/// <summary>
	/// Camera and clothes controllers subscribe to this in Awake. It is null-checked before raising
	/// because it starts with no handlers.
	/// </summary>
	public static event System.Action<Character> OnChangedCharacterEvent;


	private Character m_currentCharacter;
	public Character CurrentCharacter {
		get {
			return m_currentCharacter;
		}
		set {
			m_currentCharacter = value;
		}
	}

	private string m_currentCharacterName;
	private float m_characterStrength;

	private int m_delayReestablish;
	private Character.CharState m_savedCharState;
	private Vector3 m_savedPosition;

	public struct BoneOrientation {
		public Vector3			position;
		public Quaternion		rotation;
	}

	private Dictionary<int, BoneOrientation> m_boneTransforms = new Dictionary<int, BoneOrientation>();

	void Start() 
	{
	}
	
	
	void Update () 
	{
	}

	/// <summary>
	/// The same Prefabs/Hero prefab is loaded for any name, and the name is only recorded.
	/// </summary>
	public void SetCharacter(string name) {
		GameObject heroObject = (GameObject)Instantiate(Resources.Load("Prefabs/Hero"));
		Character otherChar = heroObject.GetComponent<Character>();

		Singleton<WeaponController>.Instance.targetHead = otherChar.targetHead;
		Singleton<WeaponController>.Instance.targetShowWeapon = otherChar.targetShowWeapon;
		Singleton<WeaponController>.Instance.targetWeapon = otherChar.targetWeapon;
		Singleton<WeaponController>.Instance.character = otherChar;

		// A replacement for a character saved while ragdoll-dragged or free-falling starts in
		// ragdoll state.
		if (m_currentCharacter != null) {
			if (m_savedCharState == Character.CharState.CS_RAGDOLL_DRAG ||
			    m_savedCharState == Character.CharState.CS_RAGDOLL_FREE) {
				otherChar.isStartStateRagdoll = true;
			}

		}

		m_boneTransforms.Clear();

		m_currentCharacterName = name;
		m_currentCharacter = otherChar;

		if (OnChangedCharacterEvent != null) {
			OnChangedCharacterEvent(m_currentCharacter);
		}

		EventManager.NotifyLoadedCharacter(m_currentCharacter);
	}

	public void Load() {
		// Falls back to startCharacterName when no "characterName" key is stored.
		string name = PlayerPrefs.GetString("characterName", startCharacterName);

		SetCharacter(name);
	}

	/// <summary>
	/// Takes the position from the argument but the state, strength and timer from
	/// m_currentCharacter, so SetCharacter must have run first.
	/// </summary>
	public void SaveCharacter(Character character) {
		m_savedPosition = character.CharacterPosition;
		m_savedCharState = m_currentCharacter.charState;
		m_characterStrength = m_currentCharacter.currStrength;
		m_delayReestablish = m_currentCharacter.guiTimer.currSecond;
	}

	private bool m_isCharacterLoaded;
	/// <summary>
	/// Takes x from the saved position pulled inside the screen colliders by the ragdoll border
	/// margin, and keeps the character's own y and z. The recovery delay carries over only when
	/// saved strength is 0 or less. Strength is written to m_currentCharacter, not to the argument.
	/// </summary>
	public void RestoreCharacter(Character character) {
		if (m_isCharacterLoaded) {
			float borderMargin = character.ragdollToAnimComponent.borderMarginToRelTrans;
			Vector3 dest = Singleton<ScreenColliders>.Instance.CorrectPoisition(m_savedPosition, borderMargin, borderMargin, 0f, 0f);
			dest.y = character.transform.position.y;
			dest.z = character.transform.position.z;
			character.transform.position = dest;
			
			if (m_characterStrength <= 0) {
				character.delayReestablishStregth = m_delayReestablish;
			}
			m_currentCharacter.currStrength = m_characterStrength;
		} else {
			m_isCharacterLoaded = true;
		}
	}
}
