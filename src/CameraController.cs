/*
 * Moves a camera rig sideways after the current character's head, zooms it along z within set
 * bounds and tilts its pitch, using the Q/W/E/R keys and two-finger touch. It stays disabled until
 * a character-change event supplies the head as the follow target. From then on, each LateUpdate
 * reads touches, follows the target unless the character is being ragdoll-dragged, and applies key
 * input. In sniper mode, a new bullet hands the main camera to a follow component; the camera's
 * local pose is saved first and restored when tracking ends. Depth changes go through PositionZ,
 * which also angles the side screen colliders when that option is on.
 */
using UnityEngine;

public class CameraController : Singleton<CameraController> {

	public Transform			m_target;

	public Vector3				m_minPosition;
	public Vector3				m_maxPosition;

	public float				m_distantionToTurnCamera;
	public Transform			m_turnTransform;

	public float				m_minAngle;
	public float				m_maxAngle;

	public bool					m_isCorrectedScreenColliders;


	private Transform			m_cachedTransform;

	/// <summary>
	/// Hides the inherited transform and looks the Transform up with GetComponent on first access
	/// only, so later reads reuse the cached reference.
	/// </summary>
	public Transform		transform {
		get {
			if (m_cachedTransform == null) {
				m_cachedTransform = GetComponent<Transform>();	
			}
			return m_cachedTransform;
		}
	}

	/// <summary>
	/// Holds the rig's z as an offset from m_minPosition.z. Assigning PositionZ also re-angles the
	/// side screen colliders, so Move and InitCamera set it rather than the field.
	/// </summary>
	private float				m_positionZ;
	public float				PositionZ {
		set {
			m_positionZ = value;
			UpdateColliders();
		}
		get {
			return m_positionZ;
		}
	}

	private Vector3				m_moveVelocity;

	// finger camera control
	private bool				m_isUsedCamera;
	public bool					IsUsedCamera {
		get {
			return m_isUsedCamera;
		}
	}



	/// <summary>
	/// Set while the main camera tracks a bullet. While it is set, LateUpdate skips the regular
	/// follow.
	/// </summary>
	private bool				m_cameraFollowWeapon;
	public bool					IsFollowWeapon {
		get {
			return m_cameraFollowWeapon;
		}
	}

	public Transform			m_weaponTarget;


	private CamFollow			m_camFollow;

	/// <summary>
	/// Holds the main camera's local pose, captured in EnableFollow before tracking starts and
	/// written back by DisableFollow.
	/// </summary>
	public Vector3				m_cameraPosition;
	public Quaternion			m_cameraRotation;

	/// <summary>
	/// Starting disabled keeps LateUpdate idle until OnChangedCharacter assigns m_target and
	/// enables the component. The follow component is read from the main camera once, here.
	/// </summary>
	void Awake() {
		enabled = false;
		CharacterChangeController.OnChangedCharacterEvent += OnChangedCharacter;
		ScreenColliders.OnCollidersCalculated += OnCollidersCalculated;


		m_camFollow = Camera.main.GetComponent<CamFollow>();

		// event camera follow
		EventManager.OnCreatedBullet += OnCreatedBullet;

	}

	void LateUpdate() {
		UpdateDragFinger();

		if (!m_cameraFollowWeapon) {
			if (Singleton<CharacterChangeController>.Instance.CurrentCharacter.charState != Character.CharState.CS_RAGDOLL_DRAG) {
				Follow();
			}
		} else if (m_camFollow.transform.position.z < 1.4f || m_camFollow.target == null) {
			if (m_camFollow.enabled) {
				m_camFollow.enabled = false;
				Invoke("DisableFollow", 1f);
			}
		}

		// Q and W step depth by 0.04 per frame, and E and R tilt by 0.1 degrees per frame. Both go
		// through the same clamped Move and Turn used by touch input.
		Vector3 move = Vector3.zero;
		if (Input.GetKey(KeyCode.Q)) {
			move.z = 0.04f;
			Move(move);
		} else if (Input.GetKey(KeyCode.W)) {
			move.z = -0.04f;
			Move(move);
		}


		if (Input.GetKey(KeyCode.E)) {
			Turn(0.1f);
		} else if (Input.GetKey(KeyCode.R)) {
			Turn(-0.1f);
		}


	}

	/// <summary>
	/// When already tracking, DisableFollow first restores the saved pose, so the saved values stay
	/// those from before any tracking. Otherwise the current local pose is saved here.
	/// </summary>
	public void EnableFollow(Transform target) {
		m_camFollow.target = target;
		if (m_cameraFollowWeapon) {
			DisableFollow();
		} else {
			m_cameraPosition = m_camFollow.transform.localPosition;
			m_cameraRotation = m_camFollow.transform.localRotation;
		}
		m_camFollow.enabled = true;
		m_camFollow.m_followPosition = true;
		m_cameraFollowWeapon = true;
	}

	/// <summary>
	/// The flag check makes repeated calls restore only once, including the delayed Invoke from
	/// LateUpdate. CancelInvoke drops a pending delayed call when tracking ends early.
	/// </summary>
	public void DisableFollow() {
		if (m_cameraFollowWeapon) {
			CancelInvoke("DisableFollow");
			m_camFollow.enabled = false;
			m_camFollow.transform.localPosition = m_cameraPosition;
			m_camFollow.transform.localRotation = m_cameraRotation;
			m_cameraFollowWeapon = false;
		}
	}

	/// <summary>
	/// Tracking starts only in sniper mode and only when no bullet is already tracked, so the first
	/// bullet keeps the camera until tracking ends.
	/// </summary>
	private void OnCreatedBullet(WeaponBullet bullet) {
		if (Singleton<WeaponController>.Instance.m_isSniperMode && !m_cameraFollowWeapon) {
			EnableFollow(bullet.transform);
		}
	}

	/// <summary>
	/// Places the main camera on the object tagged CameraTarget, copying its position and euler
	/// angles, and switches to perspective. Lens values are applied only when that object carries
	/// CameraInit. The rig's starting depth is then recorded relative to m_minPosition.z.
	/// </summary>
	public void InitCamera() {
		Camera.main.transform.forward = new Vector3(0f, 0f, -1f);

		GameObject camTarget = GameObject.FindGameObjectWithTag("CameraTarget");

		var settings = camTarget.GetComponent<CameraInit>();

		Camera.main.transform.position = camTarget.transform.position;
		Camera.main.transform.eulerAngles = camTarget.transform.eulerAngles;
		Camera.main.orthographic = false;
		if (settings) {
			Camera.main.fieldOfView = settings.fieldOfView;
			Camera.main.nearClipPlane = settings.nearClip;
			Camera.main.farClipPlane = settings.farClip;
		}

		PositionZ = transform.position.z - m_minPosition.z;
	}

	/// <summary>
	/// Smooth-damps only x toward the target; y and z are copied back from the current position.
	/// Both factors are capped at 0.15. At 60 fps, smoothTime is 0.0167 × 10 = 0.167, which is
	/// capped to 0.15, and turnSpeed is about 0.042.
	/// </summary>
	private void Follow() {
		Vector3 dest = m_target.position;

		Vector3 newPosition;

		float smoothTime = Time.deltaTime * 10f;
		if (smoothTime > 0.15f) {
			smoothTime = 0.15f;
		}

		newPosition = Vector3.SmoothDamp(transform.position, dest, ref m_moveVelocity, smoothTime);

		float turnSpeed = Time.deltaTime * 2.5f;
		if (turnSpeed > 0.15f) {
			turnSpeed = 0.15f;
		}

		newPosition.y = transform.position.y;
		newPosition.z = transform.position.z;



		Vector3 diffPosition = (transform.position - m_target.position).normalized;

		if (transform.position.x > m_minPosition.x && diffPosition.x < 0) {
			newPosition.x = transform.position.x;
		} else if (transform.position.x < m_maxPosition.x && diffPosition.x > 0) {
			newPosition.x = transform.position.x;
		}

		transform.position = newPosition; 


		// Only the part of x beyond ±m_distantionToTurnCamera turns m_turnTransform, at 10 degrees
		// per unit. With a distance of 2 and x = 3.5, the overshoot is 1.5, giving 15 degrees of
		// yaw. Inside that band the target angle is 0, so the turn eases back.
		float diffAngle = 0;
		if (transform.position.x < -m_distantionToTurnCamera) {
			diffAngle = transform.position.x + m_distantionToTurnCamera;
		} else if (transform.position.x > m_distantionToTurnCamera) {
			diffAngle = transform.position.x - m_distantionToTurnCamera;
		}

		Quaternion targetRotation = Quaternion.AngleAxis(diffAngle * 10f, Vector3.up);

		m_turnTransform.localRotation = Quaternion.Slerp(m_turnTransform.localRotation, targetRotation, turnSpeed);


	}

	/// <summary>
	/// Each new character's head becomes the follow target; this is also what first enables
	/// LateUpdate.
	/// </summary>
	private void OnChangedCharacter(Character character) {
		m_target = character.targetHead;
		enabled = true;

	}

	private void OnCollidersCalculated() {
	}

	/// <summary>
	/// Ignores x. Adds y without limits, and clamps z to [m_minPosition.z, m_maxPosition.z] before
	/// updating PositionZ. With min 2 and max 6, z 5.98 + 0.04 = 6.02 clamps to 6 and PositionZ
	/// becomes 4. The top screen collider is then moved to the world y of viewport height 1 −
	/// topFactor, so it follows the visible top edge at the new depth.
	/// </summary>
	public void Move(Vector3 move) {
		Vector3 dest = transform.position;
		dest.y += move.y;
		dest.z += move.z;

		if (move.z != 0) {
			if (dest.z > m_maxPosition.z) {
				dest.z = m_maxPosition.z;
			} else if (dest.z < m_minPosition.z) {
				dest.z = m_minPosition.z;
			}
			
			PositionZ = dest.z - m_minPosition.z;
		}


		transform.position = dest;

		Vector3 topViewportPoint = Vector3.zero;
		topViewportPoint.y = 1f - Singleton<ScreenColliders>.Instance.topFactor;
		topViewportPoint.z = Camera.main.transform.position.z;

		Vector3 topWorldPoint = Camera.main.ViewportToWorldPoint(topViewportPoint);

		Vector3 topColliderPosition = Singleton<ScreenColliders>.Instance.bodyTop.transform.position;
		topColliderPosition.y = topWorldPoint.y;
		Singleton<ScreenColliders>.Instance.bodyTop.transform.position = topColliderPosition;
	}

	/// <summary>
	/// Unity reports eulerAngles.x in [0, 360). Values below 180 are positive tilts capped at
	/// m_minAngle, and values from 180 up are wrapped negative tilts floored at m_maxAngle. With
	/// m_minAngle 30, 29.95 + 0.1 = 30.05 is capped to 30.
	/// </summary>
	public void Turn(float angle) {
		Vector3 dest = transform.eulerAngles;
		dest.x += angle;

		if (dest.x < 180) {
			if (dest.x > m_minAngle) {
				dest.x = m_minAngle;
			}
		} else if (dest.x < m_maxAngle) {
			dest.x = m_maxAngle;	
		}

		transform.eulerAngles = dest;

	}
	
	// control GUI
	private void OnTap(TapGesture gesture) {
     	if (gesture.Fingers.Count >= 2) {
		} 
	}

	/// <summary>
	/// Distance between the two fingers at the last check. Pinch zoom is measured against it.
	/// </summary>
	private float m_fingerDistance;

	private float m_diffFingerDist;

	private Vector2 m_firstFingerPreviousPosition;
	private Vector2 m_secondFingerPreviousPosition;

	private Vector2 m_firstFingerStartPosition;
	private Vector2 m_secondFingerStartPosition;

	/// <summary>
	/// Reads only the first two touches. A Began phase on either finger resets that finger's stored
	/// positions and the baseline distance, so a new gesture does not jump.
	/// </summary>
	private void UpdateDragFinger() {
		bool isRotationCamera = false;
		if (Input.touchCount >= 2) {
			Touch firstFinger = Input.touches[0];
			Touch secondFinger = Input.touches[1];
			
			if (firstFinger.phase == TouchPhase.Began) {
				m_firstFingerPreviousPosition = firstFinger.position;
				m_firstFingerStartPosition = firstFinger.position;
				m_fingerDistance = Vector2.Distance(firstFinger.position, secondFinger.position);
			}
			if (secondFinger.phase == TouchPhase.Began) {
				m_secondFingerPreviousPosition = secondFinger.position;
				m_secondFingerStartPosition = secondFinger.position;
				m_fingerDistance = Vector2.Distance(firstFinger.position, secondFinger.position);
			}

			// When both fingers move, any active shot is cancelled and the camera is marked in
			// use. If both moves are mostly vertical (|y| > 0.7) and the first finger's y
			// component is less than 0.1 above the second's, the summed y deltas tilt the camera.
			// For example, both fingers moving 10 px gives 20 × 0.06 = 1.2 degrees.
			if (firstFinger.phase == TouchPhase.Moved && secondFinger.phase == TouchPhase.Moved) {
				if (Singleton<CharacterChangeController>.Instance.CurrentCharacter.charState != Character.CharState.CS_RAGDOLL_DRAG) {
					if (Singleton<WeaponController>.Instance.IsShoting) {
						Singleton<WeaponController>.Instance.ShotWeaponSetActive(false);
						Singleton<InputController>.Instance.m_isShotWeaponInit = false;
					}
					m_isUsedCamera = true;
					
					Vector3 firstFingerDirection = (m_firstFingerPreviousPosition - firstFinger.position).normalized;
					Vector3 secondFingerDirection = (m_secondFingerPreviousPosition - secondFinger.position).normalized;
					
					if (firstFingerDirection.y - secondFingerDirection.y < 0.1f && Mathf.Abs(firstFingerDirection.y) > 0.7f && Mathf.Abs(secondFingerDirection.y) > 0.7f) {
						float delta = firstFinger.deltaPosition.y + secondFinger.deltaPosition.y;
	
						
						Turn(delta * 0.06f);
						
						
						isRotationCamera = true;
					}
				}
				m_firstFingerPreviousPosition = firstFinger.position;
				m_secondFingerPreviousPosition = secondFinger.position;
			}
			
			// Without a tilt this frame, a shrinking finger distance moves the rig toward +z.
			// Closing from 300 to 280 px gives 20 × 0.01 = 0.2. Changes of 1 px or less are
			// ignored, but the baseline is still updated.
			if (!isRotationCamera && Singleton<CharacterChangeController>.Instance.CurrentCharacter.charState != Character.CharState.CS_RAGDOLL_DRAG) {
				float fingerDistance = Vector2.Distance (firstFinger.position, secondFinger.position);
				
				float dFingerDist = m_fingerDistance - fingerDistance;
				if (Mathf.Abs(dFingerDist) > 1) {
					Move(new Vector3(0f, 0f, dFingerDist * 0.01f));
				}
				
				m_fingerDistance = fingerDistance;
			}
			
		} else if (Input.touchCount == 0) {
			m_isUsedCamera = false;
		}
	} 


	/// <summary>
	/// Turns the left and right colliders in opposite directions by 1.8 degrees per unit of
	/// PositionZ. PositionZ 4 gives +7.2 and −7.2 degrees.
	/// </summary>
	private void UpdateColliders() {
		if (m_isCorrectedScreenColliders) {
			Vector3 rotation = Singleton<ScreenColliders>.Instance.bodyLeft.transform.localEulerAngles;
			rotation.y = PositionZ * 1.8f;
			Singleton<ScreenColliders>.Instance.bodyLeft.transform.localEulerAngles = rotation;
			
			rotation = Singleton<ScreenColliders>.Instance.bodyRight.transform.localEulerAngles;
			rotation.y = -PositionZ * 1.8f;
			Singleton<ScreenColliders>.Instance.bodyRight.transform.localEulerAngles = rotation;
		}
	}

}
