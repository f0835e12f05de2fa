/*
 * Moves and rotates an object back to a recorded pose using iTween. Calculate stores the pose.
 * Play makes the body kinematic, detaches it from its parent and starts linear tweens to that pose
 * plus offset. Update disables the component and calls OnComplete once iTween has no active
 * tweens. Stop returns the body to physics, and RetrieveParent restores the parent captured in
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class Tweener : MonoBehaviour {

	public delegate void delegateOnComplete ();
	
	public float moveSpeed = 1f;
	public float rotateSpeed = 1f;
	
	[HideInInspector]public Vector3 sourcePosition;
	[HideInInspector]public Quaternion sourceRotation;
	public Vector3 offset;
	public delegateOnComplete OnComplete;
	
	Hashtable m_argRotate = new Hashtable();
	Hashtable m_argPosition = new Hashtable();
	
	Transform m_parent;
	[HideInInspector] public Vector3 localPosition;
	
	void Awake(){
		// The component stays off until Play. Tween durations are copied from moveSpeed and
		// rotateSpeed here, so later changes to them are ignored.
		this.enabled = false;
		m_parent = transform.parent;
		m_argRotate.Add("time", rotateSpeed);
		m_argRotate.Add("easetype", iTween.EaseType.linear);
		m_argRotate.Add("rotation", sourceRotation.eulerAngles);
		m_argPosition.Add("position", sourcePosition);
		m_argPosition.Add("time", moveSpeed);
		m_argPosition.Add("easetype", iTween.EaseType.linear);
	}
	
	void Update(){
		// iTween.tweens holds the tweens of every object, so OnComplete waits until all tweens in
		// the scene have ended.
		if(iTween.tweens.Count == 0){
			this.enabled = false;
			if(OnComplete != null){
				OnComplete();
			}
		}
	}
	
	public void Calculate(Transform _transform, Transform relativeTransform = null){
		sourcePosition = _transform.position;
		sourceRotation = _transform.rotation;
		
		if(relativeTransform != null){
			localPosition = sourcePosition - relativeTransform.position;
		}
	}
	
	public void Play(){
		this.enabled = true;
		rigidbody.isKinematic = true;
		transform.parent = null;
		m_argRotate["rotation"] = sourceRotation.eulerAngles;
		iTween.RotateTo(gameObject, m_argRotate);
		m_argPosition["position"] = sourcePosition + offset;
		iTween.MoveTo(gameObject, m_argPosition);
	}
	
	public void RetrieveParent(){
		transform.parent = m_parent;
	}
	
	public void Stop(){
		iTween.Stop(gameObject);
		rigidbody.isKinematic = false;
		this.enabled = false;
	}
}
