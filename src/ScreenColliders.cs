/*
 * Places boundary bodies around the play area from the camera's view and exposes their edges for
 * clamping positions. InitGeom adopts a geometry object and takes its named children as the left,
 * right and bottom bodies. CalculateScreen then fits the walls to the viewport, sets the
 * CameraController x limits and raises OnCollidersCalculated. The Min/Max queries and
 * CorrectPoisition read the bodies' collider bounds, so they reflect whatever bodies are currently
 * assigned.
 */
using UnityEngine;
using System;

public class ScreenColliders : Singleton<ScreenColliders> {
	
	/// <summary>
	/// Starts as an empty lambda, so the event can be raised with no subscribers and without a null
	/// check.
	/// </summary>
	public static Action OnCollidersCalculated = ()=>{};
	
	public Transform character;
	public GameObject bodyLeft;
	public GameObject bodyRight;
	public GameObject bodyTop;
	public GameObject bodyBottom;
	
	public int numLocationLayer;
	public float leftFactor;
	public float rigthFactor;
	public float topFactor;
	public bool isAutoCalculate;
	
	void Awake(){
	}
	
	private void CalculateScreen(){
		character = Singleton<CharacterChangeController>.Instance.CurrentCharacter.transform;
		if(isAutoCalculate){
			// With isAutoCalculate set, the left wall only moves further left, the right wall only
			// further right and the top wall only lower. Each wall keeps its own z.
			Vector3 boundPoint = Camera.main.ViewportToWorldPoint(new Vector3 (leftFactor, 0.5f, Camera.main.transform.position.z-character.transform.position.z));
			if(boundPoint.x < bodyLeft.transform.position.x){
				boundPoint.z = bodyLeft.transform.position.z;
				bodyLeft.transform.position = boundPoint;
			}
			boundPoint = Camera.main.ViewportToWorldPoint(new Vector3 (1-rigthFactor, 0.5f, Camera.main.transform.position.z-character.transform.position.z));
			if(boundPoint.x > bodyRight.transform.position.x){
				boundPoint.z = bodyRight.transform.position.z;
				bodyRight.transform.position = boundPoint;
			}
			
			boundPoint = Camera.main.ViewportToWorldPoint(new Vector3 (0.5f, 1-topFactor, Camera.main.transform.position.z-character.transform.position.z));
			if(boundPoint.y < bodyTop.transform.position.y){
				boundPoint.z = bodyTop.transform.position.z;
				bodyTop.transform.position = boundPoint;
			}
		}
		
		// Whatever isAutoCalculate holds, the top wall ends at the 1 - topFactor viewport height,
		// keeping its z.
		Vector3 topPoint = Camera.main.ViewportToWorldPoint(new Vector3 (0.5f, 1-topFactor, Camera.main.transform.position.z-character.transform.position.z));
		topPoint.z = bodyTop.transform.position.z;
		bodyTop.transform.position = topPoint;
		
		Vector3 posLeft = Camera.main.ViewportToWorldPoint(new Vector3 (0, 0.5f, Camera.main.transform.position.z-character.transform.position.z));
		// The left wall's distance past the screen's left edge, plus 0.25, becomes a symmetric
		// camera range. For example, a wall at x -8 and an edge at -6 give a minimum of -1.75 and
		// a maximum of 1.75.
		float cameraMinX = bodyLeft.transform.position.x -  posLeft.x + 0.25f;
		Singleton<CameraController>.Instance.m_minPosition.x = cameraMinX;
		Singleton<CameraController>.Instance.m_maxPosition.x = -cameraMinX;
		OnCollidersCalculated();
	}
	
	public void InitGeom(GameObject geom){
		geom.transform.parent = this.transform;
		// SetLayer changes only descendants, so the root needs its own assignment.
		geom.layer = 9;
		Utils.SetLayer(geom, 9);
		GameObject goRight = Utils.GetChildByName(geom, "ScreenBodyRight");
		GameObject goLeft = Utils.GetChildByName(geom, "ScreenBodyLeft");
		GameObject goBottom = Utils.GetChildByName(geom, "ScreenBodyBottom");
		
		// A child that isn't found leaves the previous body in place. Found children are moved
		// directly under this object and out of geom.
		if(goRight != null){
			goRight.transform.parent = this.transform;
			this.bodyRight = goRight;
		}
		if(goLeft != null){
			goLeft.transform.parent = this.transform;
			this.bodyLeft = goLeft;
		}
		if(goBottom != null){
			goBottom.transform.parent = this.transform;
			this.bodyBottom = goBottom;
		}
		
		CalculateScreen();
	}
	
	private void Start(){
		EventManager.NotifyLoadedScreenColliders();
	}
	
	public float MinPositionX(){
		return bodyLeft.collider.bounds.min.x;
	}
	
	public float MaxPositionX(){
		return bodyRight.collider.bounds.max.x;
	}
	
	public float MaxPositionY(){
		return bodyTop.collider.bounds.min.y;
	}
	
	public float MinPositionY(){
		return bodyBottom.collider.bounds.max.y;
	}
	
	/// <summary>
	/// Applies the limits in the order left, right, top, bottom, so a later clamp overrides an
	/// earlier one when they conflict. For example, a top collider with min y 10, topFactor 1 and
	/// no margin caps y at 9.
	/// </summary>
	public Vector3 CorrectPoisition(Vector3 pos, float marginLeft = 0, float marginRight = 0, float marginTop = 0, float marginToBottom = 0){
		
		float maxLeft = MinPositionX() - leftFactor - marginLeft;
		if(pos.x > maxLeft){
			pos.x = maxLeft;
		}
		
		float maxRight = MaxPositionX() + rigthFactor + marginRight;
		if(pos.x < maxRight){
			pos.x = maxRight;
		}
		
		float maxTop = MaxPositionY() - topFactor - marginTop;
		if (pos.y > maxTop) {
			pos.y = maxTop;
		}
		float maxTopToBottom = MinPositionY() + marginToBottom;
		if (pos.y < maxTopToBottom) {
			pos.y = maxTopToBottom;
		}
		return pos;
	}
}
