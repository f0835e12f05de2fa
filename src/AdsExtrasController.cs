/*
 * A MonoBehaviour whose only method, Start, does nothing.
 */
using UnityEngine;

public class AdsExtrasController : MonoBehaviour {


	void Start () {
	
	}
}
