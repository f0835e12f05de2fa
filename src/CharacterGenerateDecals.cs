using UnityEngine;

/// <summary>
/// Rebuilds the character's decals: one for each DecalTarget under it, projected from the camera.
/// </summary>
public class CharacterGenerateDecals : MonoBehaviour
{
    public void GenerageDecals()
    {
        DecalSystem decalSystem = Singleton<DecalSystem>.Instance;
        decalSystem.RemoveAllDecals();

        foreach (DecalTarget decalTarget in GetComponentsInChildren<DecalTarget>())
        {
            Transform target = (decalTarget.target != null) ? decalTarget.target : decalTarget.transform;
            Vector3 point = Camera.main.WorldToViewportPoint(target.position + decalTarget.offsetTarget);
            decalSystem.GenerateDecal(decalTarget.model, target, point, decalTarget.sideDecal);
        }
    }
}
