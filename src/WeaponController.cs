/*
 * Manages the player's current weapon and spawns projectiles from screen input. All Weapon prefabs
 * under Resources/Weapons are loaded into a name-keyed map, and SetWeapon picks one. A shooting
 * weapon also gets a preview instance that ShotWeaponUpdate moves under the finger. The three
 * InitWeapon overloads turn screen points into a spawn position, a direction and a force, with
 * separate sniper-mode and normal paths. Joint weapons take a two-click attach sequence and are
 * tracked so they can be destroyed. The chosen weapon's name is saved on quit or pause and
 * restored in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponController : Singleton<WeaponController>
{
    public string setActiveWeaponNameOnStart;
	public Character character;
	public float minDistToCharacter;
	public SliderController sliderController;
    public Transform targetWeapon;
    public Transform targetShowWeapon;
    public Transform targetHead;
	public JointObject jointObject;
	public int layerChar;
	public int layerWeaponNoCollideChar;
	public int layerLocation;
    public float marginBorderLeft;
    public float marginBorderRight;
    public float marginBorderTop;
    public float marginBorderBottom;
    public float marginShotWeaponBorderLeft;
    public float marginShotWeaponBorderRight;
    public float marginShotWeaponBorderTop;
    public float createWeaponPositionZ;
    public bool m_isSniperMode;
    public Vector3 m_maxLimitSniperDirection;
    public Vector3 m_minLimitSniperDirection;
    public Vector3 m_sniperRangeIncreaseForceOnY;

	/// <summary>
	/// The prefab of the selected weapon; null until SetWeapon succeeds, and every spawn method
	/// returns null while it is null.
	/// </summary>
	private Weapon m_currWeaponPrefab;
	/// <summary>
	/// Joint created by a first click and waiting for the second click that pins its other end;
	/// null when none is pending.
	/// </summary>
	private Weapon m_currWeaponJoint;
    private string m_currWeaponName;
    /// <summary>
    /// Preview instance of a shooting weapon, created in SetWeapon and moved by ShotWeaponUpdate.
    /// </summary>
    private Weapon m_shotWeapon;
    private Dictionary<string, Weapon> m_weapons = new Dictionary<string, Weapon>();
    /// <summary>
    /// Every joint created, so DestroyAllJoint can remove them; entries are added only in the click
    /// overload of InitWeapon.
    /// </summary>
    private List<Weapon> m_createdJoints = new List<Weapon>();

    public bool IsShoting
    {
        get
        {
            // True only while a preview instance exists and is active.
            if (m_shotWeapon)
                return m_shotWeapon.gameObject.activeSelf;
            return false;
        }
    }

    public bool IsShotingCurrentWeapon
    {
        get
        {
            Weapon weapon = GetCurrentWeapon();
            if (null != weapon && weapon.type == Weapon.WeaponType.WT_SHOOT)
                return true;
            return false;
        }
    }

	public bool IsJointCurrentWeapon 
	{
		get
		{
			if(m_currWeaponPrefab != null && m_currWeaponPrefab.type == Weapon.WeaponType.WT_JOINT)
				return true;
			return false;
		}
	}
	

	private void Awake()
	{
        m_currWeaponPrefab = null;
	}

    private void OnApplicationQuit()
    {
        if (null != m_currWeaponPrefab)
            Singleton<SaveController>.Instance.SaveWeaponName(m_currWeaponPrefab.name);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && null != m_currWeaponPrefab)
        {
            Singleton<SaveController>.Instance.SaveWeaponName(m_currWeaponPrefab.name);
        }
    }

    public bool IsClosePositionToChar(Vector3 startPos)
    {
        // The depth passed is the camera-to-head z distance, which projects the screen point onto
        // the head's plane; a distance exactly equal to minDistToCharacter still counts as close.
        Vector3 positionW = Camera.main.ScreenToWorldPoint(new Vector3(startPos.x,
                                                            startPos.y,
                                                    Camera.main.transform.position.z - targetHead.position.z));

        positionW.z = targetHead.position.z;
        float d = Vector3.Distance(positionW, targetHead.position);
        if (d > minDistToCharacter)
        {
            return false;
        }

        return true;
    }
    
	private void OnEnable()
	{
	}

	private void Start()
	{
        // InitOnStart must run before SetWeapon, because SetWeapon looks the name up in m_weapons.
        enabled = false;
        InitOnStart();

        string weaponName = Singleton<SaveController>.Instance.GetWeaponName();
        if (weaponName != string.Empty)
            SetWeapon(weaponName);

        if (setActiveWeaponNameOnStart != string.Empty)
        {
        }
        // This clears the name SetWeapon just stored, so choosing the saved weapon again is not
        // skipped as unchanged.
        m_currWeaponName = string.Empty;
	}
    
	private void Update()
	{
    

    }


    private void InitOnStart()
    {
            Weapon[] weapons = Resources.LoadAll<Weapon>("Weapons");
            foreach(Weapon w in weapons)
            {
                // Dictionary.Add throws on a duplicate key, so every prefab in the folder needs a
                // unique name.
                m_weapons.Add(w.name, w);
            }
    }
    
    /// <summary>
    /// An empty name disables the component. The same name as the current one changes nothing. An
    /// unknown name throws, because of the dictionary indexer.
    /// </summary>
    public void SetWeapon(string name)
	{
        if (name != string.Empty)
        {
            if (name != m_currWeaponName)
            {
                m_currWeaponPrefab = m_weapons[name];
                m_currWeaponName = name;
                if (m_currWeaponPrefab.type == Weapon.WeaponType.WT_SHOOT)
                {
                    // Switching between shooting weapons replaces the preview. Switching to a
                    // non-shooting weapon only hides the old preview, which stays in m_shotWeapon.
                    if (m_shotWeapon)
                    {
                        m_shotWeapon.Destroy();
                        m_shotWeapon = null;
                    }

                    m_shotWeapon = m_currWeaponPrefab.InitWeapon(Vector3.zero, Vector3.zero, Vector3.zero, true);
                }
                else
                {
                    if (m_shotWeapon)
                    {
                        m_shotWeapon.gameObject.SetActive(false);
                    }
                }

                enabled = true;
            }
        }
        else
        {
            enabled = false;
        }
	}

    //create projectil on screen
    public Weapon InitWeapon(Vector3 position, Vector3 direction, Vector3 increaseForce, bool isAddForce = true)
    {
        Weapon weapon = null;
        if (m_currWeaponPrefab == null)
        {
            return null;
        }

        if (false == IsJointCurrentWeapon)
        {
            position = Singleton<ScreenColliders>.Instance.CorrectPoisition(position, marginBorderLeft, marginBorderRight, marginBorderTop, marginBorderBottom);

            weapon = m_currWeaponPrefab.InitWeapon(position, direction, increaseForce, isAddForce);
        }

        return weapon;
    }

    //create projectil by click
    public Weapon InitWeapon(Vector3 position, GameObject pickObject, Vector3 pickPosition)
    {
        Vector3 worldPosition;
        Vector3 direction;
        Vector3 aimPoint = targetWeapon.position;
        Vector3 addForce = new Vector3(0, 0, 0);
        if (m_currWeaponPrefab == null)
            return null;
        // A joint weapon needs either an object under the tap or a joint already waiting for its
        // second click.
        if (IsJointCurrentWeapon && pickObject == null && m_currWeaponJoint == null)
        {
            return null;
        }

        if (m_isSniperMode && false == IsJointCurrentWeapon)
        {
            // The aim point is taken at the camera's own z as depth and the spawn point at depth
            // 0.5, so the direction runs along the view ray through the tap, with ±0.01 of jitter
            // on x and y before clamping.
            aimPoint = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, Camera.main.transform.position.z));

            Singleton<CameraController>.Instance.DisableFollow();
            worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, 0.5f));
            direction = (aimPoint - worldPosition).normalized;
            direction.x += UnityEngine.Random.Range(-0.01f, 0.01f);
            direction.y += UnityEngine.Random.Range(-0.01f, 0.01f);
            direction = CorrectSniperDirection(direction);
            float d = Vector3.Distance(worldPosition, targetWeapon.position);
            // Force grows with distance to targetWeapon: for d = 3 the base is the direction times
            // 60, plus 3 times a random value between the range's x and y added to its y.
            addForce = direction * (d * 20);
            addForce.y += d * UnityEngine.Random.Range(m_sniperRangeIncreaseForceOnY.x, m_sniperRangeIncreaseForceOnY.y);
        }
        else
        {
            worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, Camera.main.transform.position.z));
            worldPosition = Singleton<ScreenColliders>.Instance.CorrectPoisition(worldPosition, marginBorderLeft, marginBorderRight, marginBorderTop, marginBorderBottom);
            worldPosition.z = targetWeapon.position.z + createWeaponPositionZ;
            direction = (aimPoint - worldPosition).normalized;
            float d = Vector3.Distance(worldPosition, targetWeapon.position);
            // Only vertical force is applied; for d = 2 it is between 70 and 90.
            addForce.y += d * UnityEngine.Random.Range(35f, 45f);
            // A normalized direction reaches ±1 on y only when it is purely vertical. x is then
            // nudged to 0.02, so the projectile is not aimed straight up or down.
            if (direction.y >= 1 || direction.y <= -1)
            {
                if (direction.x <= 0)
                {
                                    direction.x = 0.02f;
                }
            }
        }


        Weapon w = null;
        if (IsJointCurrentWeapon)
        {
            // A tap on a new object while a joint is pending starts a fresh joint; the earlier one
            // stays attached at one end and stays in m_createdJoints.
            if (m_currWeaponJoint == null ||     //first click
                null != pickObject              //click on new object
                )
            {
                if (null != pickObject)
                {
                    w = m_currWeaponPrefab.InitWeapon(pickPosition, direction, addForce);
                    m_currWeaponJoint = w;
                    m_currWeaponJoint.AttachJoint(pickObject);
                    m_createdJoints.Add(w);
                }
            }
            else
            {
                // Second click: the free end gets a kinematic CharacterJoint with reset rotation
                // and moves to the tapped point, clamped with 0.1 margins and none at the bottom.
                // The character then goes into free ragdoll, listeners are notified, and the
                // pending joint is cleared.
                m_currWeaponJoint.m_secondtJoint.AddComponent<CharacterJoint>();
                m_currWeaponJoint.m_secondtJoint.rigidbody.isKinematic = true;
                m_currWeaponJoint.m_secondtJoint.transform.rotation = Quaternion.identity;
                worldPosition = Singleton<ScreenColliders>.Instance.CorrectPoisition(worldPosition, 0.1f, 0.1f, 0.1f, 0);
                m_currWeaponJoint.MoveToJoint(worldPosition);
                Singleton<CharacterChangeController>.Instance.CurrentCharacter.SetState(Character.CharState.CS_RAGDOLL_FREE);

                EventManager.NotifyJointsWeaponAttachToScene(m_currWeaponJoint);
                m_currWeaponJoint = null;
            }
        }
        else
        {
           w = m_currWeaponPrefab.InitWeapon(worldPosition, direction, addForce);
           if (m_isSniperMode && null != w)
           {
               Singleton<CameraController>.Instance.EnableFollow(w.transform);
           }

        }

        return w;
    }


    public void DestroyJoint(Weapon joint)
    {
        // The joint leaves the tracking list before it is destroyed, so DestroyAllJoint never
        // touches it again.
        m_createdJoints.Remove(joint);
        Destroy(joint.gameObject);
    }

    public void DestroyAllJoint()
    {
        // The list is cleared only after the loop, so it is not changed while being enumerated.
        foreach (Weapon w in m_createdJoints)
        {
            Destroy(w.gameObject);
        }
        
        m_createdJoints.Clear();
    }

	/// <summary>
	/// Spawns from a drag that starts at beginPos and ends at position. Joint weapons give null
	/// here. In normal mode the direction uses the unclamped start point, and the spawn point is
	/// clamped to the screen margins only afterwards.
	/// </summary>
	public Weapon InitWeapon(Vector3 position, Vector3 beginPos)
	{        
		Vector3 increaseForce = targetWeapon.position;
		Vector3 worldPosition = Vector3.zero;
		Vector3 direction;
        Vector3 addForce = new Vector3(0, 0, 0);
		if (m_currWeaponPrefab == null)
			return null;
		if (IsJointCurrentWeapon)
		{
			return null;
		}
        if (m_isSniperMode)
        {
            // Sniper mode projects the end point at twice the camera's z as depth, so the target
            // lies far along the view ray from the start point.
            Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(position.x,
                                                                                 position.y,
                                                                                 Camera.main.transform.position.z*2));
            worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(beginPos.x, beginPos.y, 0.5f));
            direction = (target - worldPosition).normalized;

            direction = CorrectSniperDirection(direction);

            float d = Vector3.Distance(target, worldPosition);
            addForce = direction * (d * 20);
            addForce.y += d * UnityEngine.Random.Range(m_sniperRangeIncreaseForceOnY.x, m_sniperRangeIncreaseForceOnY.y);
        }
        else
        {
            Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(position.x,
                                                                   position.y,
                                                                   Camera.main.transform.position.z));
            target.z = targetWeapon.position.z;
            worldPosition = Camera.main.ScreenToWorldPoint(new Vector3(beginPos.x, beginPos.y, Camera.main.transform.position.z));
            worldPosition.z = targetWeapon.position.z + createWeaponPositionZ;
            direction = (target - worldPosition).normalized;

            // Here the force scales with the end point's distance to targetWeapon, not with the
            // start point's.
            float d = Vector3.Distance(target, targetWeapon.position);
            addForce.y += d * UnityEngine.Random.Range(35f, 45f);
            if (direction.y >= 1 || direction.y <= -1)
            {
                if (direction.x <= 0)
                {
                    direction.x = 0.02f;
                }
            }
            worldPosition = Singleton<ScreenColliders>.Instance.CorrectPoisition(worldPosition, marginBorderLeft, marginBorderRight, marginBorderTop, marginBorderBottom);
        }

        Weapon w = m_currWeaponPrefab.InitWeapon(worldPosition, direction, addForce);
        if (m_isSniperMode && null != w)
        {    
            Singleton<CameraController>.Instance.EnableFollow(w.transform);
        }
		return w;
	}

    /// <summary>
    /// Clamps x and y into the min and max limit vectors; the result is not renormalized, so its
    /// length can differ from 1 before callers scale it by distance.
    /// </summary>
    private Vector3 CorrectSniperDirection(Vector3 direction)
    {
        if (direction.x > m_maxLimitSniperDirection.x)
        {
            direction.x = m_maxLimitSniperDirection.x;
        }
        else 
        {
            if (direction.x < m_minLimitSniperDirection.x)
            {
                direction.x = m_minLimitSniperDirection.x;
            }
        }

        if (direction.y > m_maxLimitSniperDirection.y)
        {
            direction.y = m_maxLimitSniperDirection.y;
        }
        else
        {
            if (direction.y < m_minLimitSniperDirection.y)
            {
                direction.y = m_minLimitSniperDirection.y;
            }
        }


        if (direction.z > -m_maxLimitSniperDirection.z)
        {
            direction.z = -m_maxLimitSniperDirection.z;
        }
        else
        {
            if (direction.z < m_minLimitSniperDirection.z)
            {
                direction.z = m_minLimitSniperDirection.z;
            }
        }

        return direction;
    }

    public string GetCurrentWeaponName()
    {
        // Needs a weapon to have been set; while m_currWeaponPrefab is null this throws.
        return m_currWeaponPrefab.name;
    }



    public Weapon GetCurrentWeapon()
    {
        return m_currWeaponPrefab;
    }

    public void ShotWeaponSetActive(bool active)
    {
        if (m_shotWeapon != null)
            m_shotWeapon.gameObject.SetActive(active);
    }

    /// <summary>
    /// Moves the shooting preview toward the touch point. It needs m_shotWeapon, which exists only
    /// after a shooting weapon has been set, and activates the preview if it is hidden.
    /// </summary>
    public void ShotWeaponUpdate(Vector3 position, bool immediatelySet = false)
    {
        Vector3 previewPosition = Camera.main.ScreenToWorldPoint(new Vector3(position.x,
                                                                                     position.y,
                                                                                     Camera.main.transform.position.z - targetShowWeapon.position.z));
        previewPosition.z = targetShowWeapon.position.z;

        if (false == m_shotWeapon.gameObject.activeSelf)
            m_shotWeapon.gameObject.SetActive(true);
        Vector3 newTargetPosition = targetShowWeapon.position;
        newTargetPosition.y -= 0.2f;
        if (m_isSniperMode)
        {
            previewPosition = Camera.main.ScreenToWorldPoint(new Vector3(position.x,
                                                                                     position.y,
                                                                                     0.5f));
            Vector3 targetPos = Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, Camera.main.transform.position.z));

            Vector3 direction4Forward =  (targetPos - previewPosition).normalized;

            // In sniper mode the preview object is parked far off-screen, and only the Shotting
            // call receives the near-plane point and the reversed view direction.
            m_shotWeapon.transform.position = new Vector3(10000,0,0);
                m_shotWeapon.Shotting(previewPosition, direction4Forward * -1);
        }
        else
        {
            previewPosition = Singleton<ScreenColliders>.Instance.CorrectPoisition(previewPosition, marginShotWeaponBorderLeft, marginShotWeaponBorderRight, marginShotWeaponBorderTop, marginBorderBottom);


            // The preview is kept at y 0.45 or above.
            if (previewPosition.y < 0.45f)
            {
                previewPosition.y = 0.45f;
            }

            // While the character is animating, a preview near targetShowWeapon is pushed up. For
            // an x offset of 0.5 and a y offset of 0.2 the lift is (1 − 0.5) × (1 − 0.2) × 1.05 =
            // 0.42.
            if (Singleton<CharacterChangeController>.Instance.CurrentCharacter.charState == Character.CharState.CS_ANIM)
            {
                float yLimit = previewPosition.y - targetShowWeapon.position.y;
                float yMaxLimit = 1.0f;
                if (yLimit < yMaxLimit)
                {
                    float xLimit = Mathf.Abs(previewPosition.x - targetShowWeapon.position.x);
                    float xMaxLimit = 1.0f;

                    if (xLimit < xMaxLimit)
                    {
                        previewPosition.y += (xMaxLimit - xLimit) * (yMaxLimit - yLimit) * 1.05f;
                    }
                }
            }

            Vector3 direction4Forward = (newTargetPosition - previewPosition).normalized;
            // Without immediatelySet the preview closes part of the gap each frame, with a factor
            // of deltaTime × 5, so it trails the finger.
            if(immediatelySet)
                m_shotWeapon.gameObject.transform.position = previewPosition;
            else
                m_shotWeapon.gameObject.transform.position = Vector3.Lerp(m_shotWeapon.gameObject.transform.position,
                                                                                    previewPosition, Time.deltaTime * 5);
            // The preview faces a point 0.2 below targetShowWeapon.
            m_shotWeapon.gameObject.transform.forward = direction4Forward;
            m_shotWeapon.Shotting();
        }
    }

}
