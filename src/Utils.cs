/*
 * Static helpers for child lookup, layer assignment, streaming-assets paths, 2D rotation,
 * percentages and capitalising a word.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Utils : MonoBehaviour {
	
	/// <summary>
	/// Searches depth first, checking each child and then its subtree before moving to the next
	/// sibling. The root itself is never checked. With isFullCompliance false, any name containing
	/// the text matches.
	/// </summary>
	public static GameObject GetChildByName(GameObject root, string name, bool isRecursively = true, bool isFullCompliance = true) {
		GameObject goChild = null;
		for (int i = 0; i < root.transform.childCount; i++) {
			GameObject go = root.transform.GetChild(i).gameObject;
			if(!isFullCompliance){
				if(go.name.Contains(name)){
					goChild = go;
					break;
				}
			}else{
				if(go.name == name){
					goChild = go;
					break;
				}
			}
			if(isRecursively){
				goChild = GetChildByName(go, name, isRecursively, isFullCompliance);
				if(goChild != null){
					break;
				}
			}
		}
		return goChild;
	}
	
	/// <summary>
	/// Sets every descendant but not root itself.
	/// </summary>
	public static void SetLayer(GameObject root, int layer){
		for (int i = 0; i < root.transform.childCount; i++) {
			GameObject go = root.transform.GetChild(i).gameObject;
			go.layer = layer;
			SetLayer(go, layer);
		}
	}
	
	public static string GetStreamingAssets(){
		switch (Application.platform){
			case RuntimePlatform.OSXEditor: case RuntimePlatform.OSXPlayer: case RuntimePlatform.WindowsPlayer: case RuntimePlatform.WindowsEditor:
				return Application.dataPath + "/StreamingAssets/";
			case RuntimePlatform.IPhonePlayer:
				return Application.dataPath + "/Raw/";
			case RuntimePlatform.Android:
				// On Android this returns a jar:file URL into the package rather than a plain
				// directory path.
				return  "jar:file://" + Application.dataPath + "!/assets/";
			default:
				return Application.dataPath + "/StreamingAssets/";
			}
	}
	
	/// <summary>
	/// Rotates about the z axis by an angle in radians and leaves z unchanged; (1, 0, z) rotated by
	/// π/2 gives about (0, 1, z).
	/// </summary>
	public static Vector3 RotateVector(Vector3 vec, float angle){
		Vector3 res = vec;
		res.x = vec.x * Mathf.Cos(angle) - vec.y * Mathf.Sin(angle);
		res.y = vec.x * Mathf.Sin(angle) + vec.y * Mathf.Cos(angle);
		return res;
	}
	
	public static float RelPrecent(float min, float max){
		// For example, min 50 and max 75 give 50; a min of 0 gives an infinite or NaN result.
		return (max - min)/min * 100;
	}
	
	public static float ValuePrecent(float val, float percent){
		// Subtracts percent of val: 200 and 25 give 150.
		return val - val /100 * percent;
	}
	
	public static string ConvertCapitalWord(string source)
	{
		// Lowercases the whole string, then uppercases the first character, so "hELLO" becomes
		// "Hello". An empty string throws.
		source = source.ToLower();
		string result = source.Substring (0, 1);
		result = result.ToUpper();
		result = result + source.Remove (0, 1);
		return result;
	}
}
