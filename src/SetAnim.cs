/*
 * Every frame, in the editor too, samples clip at time onto this object and stores the rounded
 * frame number; 0.5 s at 30 fps gives 15.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class SetAnim : MonoBehaviour {

	public AnimationClip clip;
	public float time;
	public int frame;
	
	void Start(){
	}
	
	void Update(){
		gameObject.SampleAnimation(clip, time);
		frame = Convert.ToInt32(time * clip.frameRate);
	}	
}
