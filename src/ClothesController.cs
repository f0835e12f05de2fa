/*
 * Hat and skin assets are loaded once in Awake from their resource folders and later found by
 * object name. A name saved to PlayerPrefs must therefore match an asset name. A hat is
 * instantiated under the character's hat pivot and, when its first child has a rigidbody, jointed
 * to the head body. A skin is applied as a material.
 */
using UnityEngine;

/// <summary>
/// Dresses each new character in the hat and skin saved in PlayerPrefs, and saves the current ones
/// when the game is paused and on quit.
/// </summary>
public class ClothesController : Singleton<ClothesController> {

	/// <summary>
	/// When false, new characters are not dressed from PlayerPrefs, but Save still writes on pause
	/// and quit.
	/// </summary>
	public bool			m_isEnabled;
	
	void Awake() {
		CharacterChangeController.OnChangedCharacterEvent += OnChangedCharacter;
		m_hats = Resources.LoadAll<GameObject>("Clothes/Hats");
		m_skins = Resources.LoadAll<CharacterSkin>("Clothes/Skins");
	}
	
	
	void Start () {
	}


	
	/// <summary>
	/// Saves only when the app is pausing, not when it resumes.
	/// </summary>
	private void OnApplicationPause(bool statePause) {
		if (statePause) {
			Save();
		}
	}

	void OnApplicationQuit() {
		Save();

	}
	
	private GameObject[] m_hats;

	private CharacterSkin[] m_skins;

	private GameObject m_currentHat;

	private CharacterSkin m_currentSkin;

	private Character m_currentCharacter;


	private void OnChangedCharacter(Character character) {
		m_currentCharacter = character;

		if (m_isEnabled) {
			// An empty string means nothing was saved for that slot.
			string hatName = PlayerPrefs.GetString("currentHat", string.Empty);
			if (hatName != string.Empty) {
				DressHat(hatName);
			}
			
			string skinName = PlayerPrefs.GetString("currentSkin", string.Empty);
			if (skinName != string.Empty) {
				DressSkin(skinName);
			}
		}

	}

	/// <summary>
	/// Linear search that returns the first asset with a matching name, or null if none matches.
	/// </summary>
	private GameObject GetHatPrefab(string hatName) {
		foreach (GameObject hatPrefab in m_hats) {
			if (hatPrefab.name == hatName) {
				return hatPrefab;		
			}
		}
		return null;
	}

	private CharacterSkin GetSkin(string nameSkin) {
		foreach (CharacterSkin skin in m_skins) {
			if (skin.name == nameSkin) {
				return skin;		
			}
		}
		return null;
	}

	/// <summary>
	/// The previous hat is removed first, so at most one tracked hat exists. The instance is
	/// renamed to hatName so Save writes back the same key it was loaded from.
	/// </summary>
	public void DressHat(string hatName) {
		UndressHat();

		GameObject hatPrefab = GetHatPrefab(hatName);

		GameObject hat = (GameObject)Instantiate(hatPrefab);
		m_currentHat = hat;
		m_currentHat.name = hatName;

		hat.transform.parent = m_currentCharacter.hatPivot;
		hat.transform.localPosition = Vector3.zero;
		hat.transform.localRotation = Quaternion.identity;
		hat.transform.localScale = Vector3.one;


		Transform hatBone = hat.transform.GetChild(0);
		if (hatBone.rigidbody != null) {
			FixedJoint joint = hatBone.GetComponent<FixedJoint>();
			joint.connectedBody = m_currentCharacter.headBody;
			hatBone.rigidbody.isKinematic = false;
		}
	}

	public void UndressHat() {
		if (m_currentHat != null) {
			Destroy(m_currentHat);
			m_currentHat = null;
		}
	}

	/// <summary>
	/// The hat key is always written, as an empty string when no hat is worn, which clears the
	/// saved hat. The skin key is written only when a skin is set, so an earlier saved skin stays
	/// otherwise.
	/// </summary>
	void Save() {
		string hatName = string.Empty;
		if (m_currentHat != null) {
			hatName = m_currentHat.name;
			
		}
		PlayerPrefs.SetString("currentHat", hatName);

		if (m_currentSkin != null) {
			PlayerPrefs.SetString("currentSkin", m_currentSkin.name);
		}

	}


	public void DressSkin(string skinName) {
		CharacterSkin skin = GetSkin(skinName);

		m_currentSkin = skin;
		m_currentCharacter.SetMaterial(m_currentSkin.m_material);
	}
}
