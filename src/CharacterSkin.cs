/*
 * Component holding a single Material reference, exposed to the inspector.
 */
using UnityEngine;

public class CharacterSkin : MonoBehaviour {
	public Material m_material;
}
