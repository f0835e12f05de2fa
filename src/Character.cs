/*
 * Runs a ragdoll character that switches between animated slaps and free or dragged physics, and
 * tracks a strength value that hits lower and a countdown refills. Awake gathers bone bodies and
 * colliders, pools hit effects and clones four drag anchors; Start applies constraints and picks
 * the starting state from the current strength. Damage and the slap paths lower m_strength. At
 * zero the character goes to free ragdoll, and CoroutineReestablishStregth counts down on the
 * shared GuiTimer before calling ReestablishAllStrength. Update waits for the ragdoll bodies to
 * settle, then sends it to CS_WAKEUPING, and returns finished hit animations to idle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour, ISlideListener
{
    /// <summary>
    /// SetState switches between these. CS_ANIM lets animation drive the bones, the two ragdoll
    /// states make the bodies non-kinematic, and CS_WAKEUPING starts the RagdollToAnim blend
    /// through WakeUpFromNirvana.
    /// </summary>
    public enum CharState
    {
        CS_ANIM = 0,
        CS_RAGDOLL_FREE,
        CS_RAGDOLL_DRAG,
        CS_WAKEUPING,
    };
    /// <summary>
    /// Records which clip SetAnimState last crossfaded; _UpdateAnim returns either hit state to
    /// CAS_IDLE once the legacy animation stops.
    /// </summary>
    public enum CharAnimState
    {
        CAS_IDLE = 0,
        CAS_LEFT_HIT,
        CAS_RIGHT_HIT,
    }
    public enum CharacterType
    {
        CT_OBAMA,
        CT_EDWARD,
    };

    public delegate void delegateCharacterAttacked();

    /// <summary>
    /// Holds the inspector entries plus every CharacterBone rigidbody that Awake adds if it is not
    /// already listed. Kinematic toggles, drag changes, velocity resets and the settle check in
    /// Update all iterate this list.
    /// </summary>
    public List<Rigidbody> ragdollRigidBodies;
    public List<Collider> ragdollColliders;

    public LayerMask charMask;
    /// <summary>
    /// When set, Start replaces each ragdoll body's constraints with FreezePositionZ alone, which
    /// clears any other constraint the body had.
    /// </summary>
    public bool allBodyFreezePositionZ;

    public AnimationClip idleAnim;
    public float idleSpeed;

    public AnimationClip leftHitAnim;
    public AnimationClip rightHitAnim;

    public AnimationClip[] rndClips;

    public AudioClip[] slapAudioClip;

    /// <summary>
    /// Gates both OnSlide and DoSlap; while false, no swipe or slap call starts a hit.
    /// </summary>
    public bool isSlapped = true;

    public GameObject particleHit;
    public GameObject particleHitBloodFountain;

    /// <summary>
    /// Added only by ParticleHitPlay, after the pull-back along the normal; the fountain effect
    /// ignores it.
    /// </summary>
    public Vector3 particleOffset;

    public ParticleEmitter sparkEmitter;

    public GameObject model;
    public Transform pelvis;

    public bool isUseOtherParticleOnBulletHit;
    /// <summary>
    /// When true, ParticleHitPlay aims the effect along the hit normal and parents it to the hit
    /// bone, so it follows the ragdoll.
    /// </summary>
    public bool isParticleHitAttachCharacter;

    public GameObject[] models;

    [HideInInspector]
    public bool isUpdatePicked;

    /// <summary>
    /// Base countdown in seconds for CoroutineReestablishStregth, which also adds one second per
    /// hit taken at zero strength. Start and SetStartRagdoll both set it to 20.
    /// </summary>
    [HideInInspector]
    public int delayReestablishStregth;

    /// <summary>
    /// Awake fills each pool with five instances. Play methods reuse only instances whose
    /// GameObject is inactive.
    /// </summary>
    List<ParticleSystem> m_particleBloodFountainList = new List<ParticleSystem>();
    List<ParticleSystem> m_particleHitList = new List<ParticleSystem>();

    /// <summary>
    /// Damage(float) raises it before subtracting, and only while strength is still above zero.
    /// </summary>
    public delegateCharacterAttacked notyfiCharacterAttacked;

    /// <summary>
    /// Awake replaces the assigned prefab reference with a fresh instance, then clones that
    /// instance four times into m_jointObjects.
    /// </summary>
    public JointObject jointObject;
    /// <summary>
    /// Four drag anchors, indexed by the touch index passed to the pick and drag methods. An anchor
    /// with a ConnectedBody holds that bone; RemoveRagdollJoint detaches it.
    /// </summary>
    public JointObject[] m_jointObjects;

    /// <summary>
    /// Maximum strength. Awake and ReestablishAllStrength copy it into m_strength, and
    /// percentStrength divides by it.
    /// </summary>
    public float strength;
    public float decalStrenth = 10.0f;
    Hashtable m_argMoveJointObject = new Hashtable();

    Vector3 m_pickPosition;
    Joint m_jointDrag;
    GameObject m_pickedObject;
    float m_strength;

    Vector4 m_limitPosLeftJointObject;
    Vector3 m_limitPosRightJointObject;
    Vector3 m_limitPosTopJointObject;
    Vector3 m_limitPosBottomJointObject;

    public SliderController sliderController;
    public GameObject miniGameTarget;

    public delegate void delegateSlideOnChar();
    /// <summary>
    /// OnSlide raises it whenever the swipe's cast hits the character, even when no new hit starts
    /// because that side's hit is already playing.
    /// </summary>
    public delegateSlideOnChar eventOnSlideOnChar;

    /// <summary>
    /// Set when strength is restored from zero, so the next WakeUpFromNirvana plays the wake-up
    /// sound once and clears it.
    /// </summary>
    bool m_isReestablishedFromDie;
    /// <summary>
    /// m_isSetTimeRagdollSleep and m_timeRagdollSleep mark when the current stretch of calm bodies
    /// began in CS_RAGDOLL_FREE. Entering free ragdoll clears the mark, and so does any body moving
    /// at 1.5 or faster.
    /// </summary>
    bool m_isSetTimeRagdollSleep;
    float m_timeRagdollSleep;
    public float m_maxTimeRagdollSleep = 4.0f;
    /// <summary>
    /// UpdateDragRagdoll refuses to move an anchor that is farther than this from any attached
    /// anchor. For example, anchors 2.0 apart exceed the default 1.7, so the call returns false.
    /// </summary>
    public float m_minDistBetweenBonesForBreakDrag = 1.7f;
    /// <summary>
    /// Start applies it only when strength is above zero; at zero strength the delayed
    /// SetStartRagdoll path is taken instead.
    /// </summary>
    public bool isStartStateRagdoll;

    public Transform hatPivot;
    public Transform targetWeapon;
    public Transform targetShowWeapon;
    public Transform targetHead;
    public Rigidbody headBody;

    RagdollToAnim m_ragdollToAnimComponent;
    CharacterAnimation m_characterAnimation;
    CharAnimState m_charAnimState;
    CharState m_charState;

    /// <summary>
    /// Reads and writes m_strength directly, with no clamping and no state change. Setting it to
    /// zero does not start the restore countdown.
    /// </summary>
    public float currStrength
    {
        get
        {
            return m_strength;
        }
        set
        {
            m_strength = value;
        }
    }

    public CharState charState
    {
        get { return m_charState; }
    }

    public CharAnimState charAnimStae { get { return m_charAnimState; } }

    public bool isNotFullStrength { get { return m_strength < strength; } }

    public CharacterAnimation CharacterAnimation
    {
        get
        {
            return m_characterAnimation;
        }
    }
    
    public RagdollToAnim ragdollToAnimComponent { get { return m_ragdollToAnimComponent; } }

    /// <summary>
    /// For example, 3 of a maximum 10 gives 30. Zero or negative current strength gives 0 without
    /// dividing.
    /// </summary>
    public float percentStrength
    {
        get
        {
            float percent = 0.0f;
            if (m_strength > 0)
                percent = (m_strength / strength) * 100.0f;
            return percent;
        }
    }

    public bool IsZeroStrength
    {
        get
        {
            return m_strength <= 0;
        }
    }

    /// <summary>
    /// Uses the pelvis when its x is more than 0.02 from zero, else the root transform. A pelvis at
    /// x 0.01 therefore yields transform.position.
    /// </summary>
    public Vector3 CharacterPosition
    {
        get
        {
            if (Mathf.Abs(pelvis.transform.position.x) > 0.02)
                return pelvis.transform.position;
            return transform.position;
        }
    }

    UnityEngine.HingeJoint pickJoint;

    /// <summary>
    /// The decal path in Damage(bone, ...) compares against this time, so it adds at most one decal
    /// per 0.9 seconds.
    /// </summary>
    float m_lastStrengthWhenAddedDecal;
    float m_lastTimeWhenAddedDecal;
    /// <summary>
    /// True while the restore countdown should be running. Damage checks it so repeated hits at
    /// zero strength do not start a second coroutine.
    /// </summary>
    bool m_startReestablishStrength;
    Rigidbody m_bodyHead;
    /// <summary>
    /// Drag values read from the head body in Awake; BodiesSetDefaultParametres copies them back
    /// onto every ragdoll body.
    /// </summary>
    float m_angularDrag;
    float m_drag;

    Shadow m_shadow;
    GuiTimer m_guiTimer;
    public GuiTimer guiTimer { get { return m_guiTimer; } }

    /// <summary>
    /// When set, the next countdown starts from the timer's current second minus one instead of
    /// delayReestablishStregth. The coroutine clears it on use.
    /// </summary>
    bool m_isRestoreTimer;
    /// <summary>
    /// Set when strength is restored during a ragdoll state, so WakeUpFromNirvana drops stuck
    /// weapons 0.1 seconds after waking instead of at once.
    /// </summary>
    bool m_isReestablished;
    /// <summary>
    /// Counts hits taken at zero strength. Each one adds a second to the countdown and raises the
    /// timer shown on death to 15 plus this count.
    /// </summary>
    int m_reestablishIndex;
    [HideInInspector]
    public List<WeaponStuckBehavior> stuckWeapons;
    int numWeapon;

    CharacterAudio m_characterAudio;

    void Awake()
    {
        MakeCharacter();

        // Indexes the legacy Animation component by clip name, so idleAnim must be a clip on that
        // component.
        animation[idleAnim.name].speed = idleSpeed;

        // Loads a pivot prefab from Resources and parents it at the head's origin. It is raised
        // 0.3 world units and used as miniGameTarget.
        GameObject pivotPrefab = (GameObject)Resources.Load("AdditionalPrefabs/Pivot");
        GameObject pivot = Instantiate(pivotPrefab) as GameObject;
        pivot.transform.parent = targetHead.transform;
        pivot.transform.localPosition = Vector3.zero;
        pivot.transform.position += new Vector3(0.0f, 0.3f, 0.0f);
        miniGameTarget = pivot;

        // Makes every body kinematic so animation drives the bones until a ragdoll state calls
        // BodiesActivate.
        BodiesDeactivate();

        m_strength = strength;
        m_lastStrengthWhenAddedDecal = strength;

        m_isRestoreTimer = false;

        // Sets the settle time to 4 seconds whatever the inspector held.
        m_maxTimeRagdollSleep = 4.0f;

        // Both hit clips play at double speed, which shortens how long _UpdateAnim waits before
        // returning to idle.
        if (leftHitAnim != null)
            animation[leftHitAnim.name].speed = 2.0f;
        if (rightHitAnim != null)
            animation[rightHitAnim.name].speed = 2.0f;

        isUpdatePicked = true;

        isUpdatePicked = false;

        m_isReestablished = false;
        m_reestablishIndex = 0;

        m_characterAudio = this.GetComponent<CharacterAudio>();

        m_characterAnimation = this.GetComponent<CharacterAnimation>();

        // Uses the game-wide timer from GameController and hides it until strength reaches zero.
        m_guiTimer = GameController.Instance.gameTimer;
        m_guiTimer.Hide();

        // Collects each bone's body and collider. An assigned headBody is used as the head;
        // otherwise the first bone whose name contains "Head" is.
        CharacterBone[] bones = this.gameObject.GetComponentsInChildren<CharacterBone>();
        foreach (CharacterBone bone in bones)
        {
            if (bone.rigidbody != null)
                if (!ragdollRigidBodies.Contains(bone.rigidbody))
                    ragdollRigidBodies.Add(bone.rigidbody);

            if (headBody == null)
                if (m_bodyHead == null)
                    if (bone.name.Contains("Head"))
                        m_bodyHead = bone.rigidbody;

            if (headBody != null)
                m_bodyHead = headBody;

            if (bone.collider != null)
                if (!ragdollColliders.Contains(bone.collider))
                    ragdollColliders.Add(bone.collider);
        }

        if (m_bodyHead == null)
            Debug.LogWarning("------------ Don't head in character!!!!");

        // The head's drag values become the defaults for every body restored by
        // BodiesSetDefaultParametres.
        m_angularDrag = m_bodyHead.angularDrag;
        m_drag = m_bodyHead.drag;

        if (particleHit != null)
        {
            // Five pooled hit effects. A sixth simultaneous hit finds no inactive instance, and
            // ParticleHitPlay plays nothing.
            for (int i = 0; i < 5; ++i)
            {
                GameObject effect = Instantiate(particleHit) as GameObject;
                m_particleHitList.Add(effect.particleSystem);
            }
        }
        if (particleHitBloodFountain != null)
        {
            for (int i = 0; i < 5; ++i)
            {
                GameObject effect = Instantiate(particleHitBloodFountain) as GameObject;
                m_particleBloodFountainList.Add(effect.particleSystem);
            }
        }

        jointObject = ((GameObject)Instantiate(jointObject.gameObject)).GetComponent<JointObject>();

        m_shadow = this.GetComponentInChildren<Shadow>();

        // The four anchors are cloned from the instance made just above.
        m_jointObjects = new JointObject[4];
        for (int i = 0; i < m_jointObjects.Length; ++i)
            m_jointObjects[i] = ((GameObject)Instantiate(jointObject.gameObject)).GetComponent<JointObject>();

    }

    void MakeCharacter()
    {
    }

    /// <summary>
    /// Waits until the end of the first frame, then enters free ragdoll with the timer shown and
    /// the restore countdown running.
    /// </summary>
    IEnumerator SetStartRagdoll()
    {
        yield return new WaitForEndOfFrame();

        SetState(CharState.CS_RAGDOLL_FREE);
        guiTimer.SetTimer(delayReestablishStregth);
        guiTimer.Show();
        m_startReestablishStrength = true;
        StartCoroutine("CoroutineReestablishStregth");
        delayReestablishStregth = 20;

        yield break;
    }

    void Start()
    {
        // Generates decals on the character's CharacterGenerateDecals component before the first
        // frame.
        GetComponent<CharacterGenerateDecals>().GenerageDecals();
        delayReestablishStregth = 20;

        SetAnimState(CharAnimState.CAS_IDLE);

        if (allBodyFreezePositionZ)
            ragdollRigidBodies.ForEach((p) =>
            {
                p.constraints = RigidbodyConstraints.FreezePositionZ;
            });

        m_ragdollToAnimComponent = GetComponent<RagdollToAnim>();
        m_characterAnimation.InitTime(5);

        // The zero-strength check below runs after RestoreCharacter, so it sees the strength the
        // character has at that point.
        CharacterChangeController.Instance.RestoreCharacter(this);
        
        // At zero strength, the character starts downed with the countdown through the deferred
        // coroutine. Otherwise isStartStateRagdoll chooses free ragdoll over the idle animation.
        if (IsZeroStrength)
            StartCoroutine("SetStartRagdoll");
        else if (isStartStateRagdoll)
            SetState(CharState.CS_RAGDOLL_FREE);
    }

    void Update()
    {
        // Pressing Return regenerates the decals.
        if (Input.GetKeyDown(KeyCode.Return))
        {
            GetComponent<CharacterGenerateDecals>().GenerageDecals();
        }

        switch (m_charState)
        {
            case CharState.CS_ANIM:
                {
                    // While idle, plays CharacterAnimation's animation whenever its timer reports
                    // the set time reached.
                    if (m_charAnimState == CharAnimState.CAS_IDLE)
                        if (m_characterAnimation.IsReachedTime())
                            m_characterAnimation.PlayAnim();
                }
                break;
            case CharState.CS_RAGDOLL_FREE:
                {
                    // The settle check runs only while strength is positive. At zero, waking is
                    // left to the restore countdown.
                    if (m_strength > 0)
                    {
                        // Counts the bodies moving slower than 1.5. Every body must be that slow;
                        // one body at 2.0 restarts the calm stretch.
                        int cnt = 0;
                        foreach (Rigidbody body in ragdollRigidBodies)
                        {
                            
                            if (body.velocity.magnitude < 1.5f)
                            {
                                ++cnt;
                            }
                        }
                        if (cnt == ragdollRigidBodies.Count)
                        {
                            if (!m_isSetTimeRagdollSleep)
                            {
                                m_isSetTimeRagdollSleep = true;
                                m_timeRagdollSleep = Time.time;
                            }

                            // After more than m_maxTimeRagdollSleep seconds of calm (4 by
                            // default), the character starts waking up. CS_WAKEUPING does no
                            // further checks here.
                            if (Time.time - m_timeRagdollSleep > m_maxTimeRagdollSleep)
                            {
                                SetState(CharState.CS_WAKEUPING);
                            }
                        }
                        else
                        {
                            m_isSetTimeRagdollSleep = false;
                        }
                    }
                }
                break;
            case CharState.CS_RAGDOLL_DRAG:
                break;
            case CharState.CS_WAKEUPING:
                break;
        }

        _UpdateAnim();
    }

    /// <summary>
    /// Overrides drag on every ragdoll body; BodiesSetDefaultParametres undoes it with the head's
    /// original values.
    /// </summary>
    public void BodiesSetParametres(float angularDrag, float drag)
    {
        ragdollRigidBodies.ForEach((p) =>
        {
            p.angularDrag = angularDrag;
            p.drag = drag;
        });
    }

    public void BodiesSetDefaultParametres()
    {
        ragdollRigidBodies.ForEach((p) =>
            {
                p.angularDrag = m_angularDrag;
                p.drag = m_drag;
            });
    }

    /// <summary>
    /// Hands the bones to physics and stops the legacy animation so it no longer writes bone
    /// transforms.
    /// </summary>
    public void BodiesActivate()
    {
        foreach (Rigidbody body in ragdollRigidBodies)
            body.isKinematic = false;

        animation.Stop();
    }

    public void BodiesDeactivate()
    {
        ragdollRigidBodies.ForEach((p) =>
        {
            p.isKinematic = true;
        });
    }

    /// <summary>
    /// Re-enables picking on the held bone and detaches it. An index of 4 or more skips the detach
    /// but still runs the count below.
    /// </summary>
    public void RemoveRagdollJoint(int index, bool isAutoSetRagdollFreeState = true)
    {
        if (index < m_jointObjects.Length)
            if (m_jointObjects[index].ConnectedBody != null)
            {
                CharacterBone bone = m_jointObjects[index].ConnectedBody.GetComponent<CharacterBone>();
                if(bone)
                    bone.SetEnabledBoneForPick(true);
                m_jointObjects[index].ConnectedBody = null;
            }

        // When auto mode is on and no anchor still holds a body, the character falls back to free
        // ragdoll. SetState passes false to avoid calling itself again.
        if(isAutoSetRagdollFreeState)
        { 
            int cnt = 0;
            foreach(JointObject obj in m_jointObjects)
            {
                if (obj.ConnectedBody != null)
                    ++cnt;
            }
            if(cnt == 0)
              SetState(CharState.CS_RAGDOLL_FREE);
        }
    }

    /// <summary>
    /// Compares the anchor at index with every attached anchor, itself included at distance zero.
    /// If any is beyond m_minDistBetweenBonesForBreakDrag, it returns false without moving
    /// anything; otherwise it drags and returns true.
    /// </summary>
    public bool UpdateDragRagdoll(Vector3 screenDownPosition, int index = 0)
    {
        if (index < m_jointObjects.Length)
        {
            foreach (JointObject obj in m_jointObjects)
            {
                if (obj.ConnectedBody != null)
                {
                    float dist = Vector3.Distance(m_jointObjects[index].transform.position, obj.transform.position);
                    if (dist > m_minDistBetweenBonesForBreakDrag)
                        return false;
                }
            }

            m_jointObjects[index].Drag(screenDownPosition);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing while InputController has focus. A sphere cast of radius 0.25 against charMask
    /// attaches the anchor at the hit point and disables picking on that bone. This method does not
    /// change the character state.
    /// </summary>
    public bool UpdatePickRagdoll(Vector3 screenDownPosition, int index = 0)
    {
        if (index < m_jointObjects.Length)
            if(!InputController.Instance.isFocus)
            {
                screenDownPosition.z = Camera.main.transform.localPosition.z;

                Ray ray = Camera.main.ScreenPointToRay(screenDownPosition);
                RaycastHit hit;

                if (Physics.SphereCast(ray, 0.25f, out hit, 1000.0f, charMask))
                {
                    m_pickPosition = hit.point;
                    m_jointObjects[index].transform.position = hit.point;
                    m_jointObjects[index].ConnectedBody = hit.rigidbody;

                    CharacterBone bone = hit.rigidbody.GetComponent<CharacterBone>();
                    if (bone)
                        bone.SetEnabledBoneForPick(false);

                    return true;
                }
            }
        return false;
    }

    public Rigidbody GetBodyHead()
    {
        return m_bodyHead;
    }

    /// <summary>
    /// Each overload only tests the screen point against charMask; none changes state or anchors.
    /// </summary>
    public bool PickRagdoll( Vector3 screenDownPosition )
    {
        screenDownPosition.z = Camera.main.transform.localPosition.z;

        Ray ray = Camera.main.ScreenPointToRay(screenDownPosition);
        RaycastHit hit;

        return Physics.SphereCast(ray, 0.25f, out hit, 1000.0f, charMask);
    }

    /// <summary>
    /// isRaycastSphere picks the 0.25-radius sphere cast over a thin ray; hitInfo is filled either
    /// way.
    /// </summary>
    public bool PickRagdoll(Vector3 screenDownPosition,  out RaycastHit hitInfo, bool isRaycastSphere )
    {
        screenDownPosition.z = Camera.main.transform.localPosition.z;

        Ray ray = Camera.main.ScreenPointToRay(screenDownPosition);

        if (isRaycastSphere)
            return Physics.SphereCast(ray, 0.25f, out hitInfo, 1000.0f, charMask);
        else
            return Physics.Raycast(ray, out hitInfo, 1000.0f, charMask);
    }

    /// <summary>
    /// pos is written even when the cast misses, so it is meaningful only when the method returns
    /// true.
    /// </summary>
    public bool PickRagdoll( Vector3 screenDownPosition, ref Vector3 pos )
    {
        screenDownPosition.z = Camera.main.transform.localPosition.z;

        Ray ray = Camera.main.ScreenPointToRay(screenDownPosition);
        RaycastHit hit;
        bool res = Physics.SphereCast(ray, 0.25f, out hit, 1000.0f, charMask);
        pos = hit.point;
        return res;
    }

    /// <summary>
    /// Reached through SetState(CS_WAKEUPING). Starts the ragdoll-to-animation blend, plays the
    /// wake-up sound only after recovery from zero strength, and schedules weapon drops deferred
    /// during ragdoll.
    /// </summary>
    public void WakeUpFromNirvana()
    {
        m_ragdollToAnimComponent.Play();

        if (m_isReestablishedFromDie)
        {
            m_characterAudio.PlayWakeUp();
            m_isReestablishedFromDie = false;
        }

        if(m_isReestablished)
        {
            Invoke("DropStuckWeapons", 0.1f);
            m_isReestablished = false;
        }

        m_characterAnimation.InitTime(0);
    }

    /// <summary>
    /// Refills strength, hides every decal, zeroes the velocity of non-kinematic bodies and cancels
    /// any countdown. Entry at zero or less flags the wake-up sound and hides the timer.
    /// </summary>
    public void ReestablishAllStrength()
    {
        if( m_strength <= 0 )
        {
            m_isReestablishedFromDie = true;

            m_guiTimer.Hide();
        }

        m_strength = strength;
        m_lastStrengthWhenAddedDecal = strength;
        // Marks the calm stretch as started without refreshing its start time. Update then
        // measures from the earlier stored time, so with the bodies just zeroed the wake-up can
        // follow on the next frame.
        m_isSetTimeRagdollSleep = true;

        Singleton<DecalSystem>.Instance.HideAllDecals();

        m_reestablishIndex = 0;

        foreach (Rigidbody body in ragdollRigidBodies)
            if(!body.isKinematic)
                body.velocity = Vector3.zero;

        StopCoroutine("CoroutineReestablishStregth");
        m_startReestablishStrength = false;

        // In the animated or waking states the weapons drop at once; in ragdoll states they wait
        // for WakeUpFromNirvana.
        if(m_charState == CharState.CS_ANIM || m_charState == CharState.CS_WAKEUPING)
        {
            DropStuckWeapons();
        }
        else
        {
            m_isReestablished = true;
        }
    }

    /// <summary>
    /// Cancels the countdown and hides the timer without restoring strength.
    /// </summary>
    public void ResetEvents()
    {
        m_guiTimer.Hide();
        StopCoroutine("CoroutineReestablishStregth");
        m_startReestablishStrength = false;
        m_reestablishIndex = 0;
    }

    /// <summary>
    /// Forces free ragdoll, shows the timer at its current second, zeroes strength and starts the
    /// countdown. isRestore makes the countdown resume from the timer's second.
    /// </summary>
    public void EnableRestablishState(bool isRestore)
    {
        if (charState != CharState.CS_RAGDOLL_FREE)
            SetState(CharState.CS_RAGDOLL_FREE);

        m_guiTimer.Show(m_guiTimer.currSecond);

        if (isRestore)
            m_isRestoreTimer = true;

        m_startReestablishStrength = true;
        StartCoroutine("CoroutineReestablishStregth");

        m_strength = 0.0f;
        m_reestablishIndex = 0;
    }

    public int GetTimeToReestablish()
    {
        return m_guiTimer.currSecond;
    }

    /// <summary>
    /// Each weapon is unparented, made dynamic, moved to layer 15 and given a random push of ±25
    /// sideways and 100 to 150 upward. An exception on one weapon is swallowed so the rest still
    /// drop.
    /// </summary>
    public void DropStuckWeapons()
    {
        foreach (WeaponStuckBehavior weapon in stuckWeapons)
        {
            try
            {
                weapon.rigidbody.isKinematic = false;
                weapon.gameObject.layer = 15;
                weapon.gameObject.transform.parent = null;
                weapon.rigidbody.velocity = Vector3.zero;

                Vector3 force = Vector3.zero;
                force.x += UnityEngine.Random.Range(-25.0f, 25.0f);
                force.y += UnityEngine.Random.Range(100.0f, 150.0f);
                
                weapon.rigidbody.AddForce(force, ForceMode.Acceleration);
            }
            catch
            { }
        }

        stuckWeapons.Clear();
    }

    /// <summary>
    /// Destroys every stuck weapon, swallowing per-weapon exceptions, then empties the list.
    /// </summary>
    public void DestroyStuckWeapons()
    {
        foreach (WeaponStuckBehavior weapon in stuckWeapons)
        {
            try
            {

                Destroy(weapon.gameObject);
            }
            catch
            { }
        }

        stuckWeapons.Clear();
    }
    /// <summary>
    /// Example: strength 3 and power 5 leave -2. That plays the die sound, shows the timer at 15
    /// plus the hit count and enters free ragdoll unless dragged. It then starts the countdown and
    /// clamps strength to 0.
    /// </summary>
    public void Damage(float power)
    {
        float strengthBefore = m_strength;

        if (m_strength > 0)
        {
            m_characterAnimation.InitTime(0);
            if (notyfiCharacterAttacked != null)
                notyfiCharacterAttacked();
            m_strength -= power;
        }
        else
        {
            // Hits landing at zero strength only lengthen the countdown by one second and add a
            // timer label.
            ++m_reestablishIndex;
            m_guiTimer.AddLable(1);
        }

        if (m_strength <= 0)
        {
            if (strengthBefore > 0)
            {
                m_characterAudio.PlayDie();
                m_guiTimer.Show(15 + m_reestablishIndex);
            }

            // Only the first hit to reach zero starts the countdown; later ones find the flag
            // already set.
            if (m_startReestablishStrength == false)
            {
                if (m_charState == CharState.CS_WAKEUPING)
                    m_ragdollToAnimComponent.Stop();

                if (charState != CharState.CS_RAGDOLL_DRAG)
                    SetState(CharState.CS_RAGDOLL_FREE);

                m_startReestablishStrength = true;
                StartCoroutine("CoroutineReestablishStregth");

                m_strength = 0.0f;
            }
        }
        else m_characterAudio.PlayHit(false);
    }

    /// <summary>
    /// Lowers strength with hit and die sounds but raises no notification, changes no state and
    /// starts no countdown, so strength can stay at or below zero. A decal is added when a bone is
    /// given and GetSide finds a side.
    /// </summary>
    public void DamageWithoutEvents(float power, Vector3 point, CharacterBone bone = null)
    {
        float strengthBefore = m_strength;

        if (m_strength > 0)
        {
            m_characterAnimation.InitTime(0);
            m_strength -= power;
            m_characterAudio.PlayHit(false);
        }

        if (m_strength <= 0)
        {
           if(strengthBefore > 0)
              m_characterAudio.PlayDie();
        }

        DecalSystem.SideDecal side;
        if (bone != null)
            if (bone.GetSide(point, out side))
                Singleton<DecalSystem>.Instance.AddDecal(bone.transform, side);
    }

    /// <summary>
    /// Applies the full Damage(float) path first. The decal then uses the strength left after the
    /// hit and is throttled to one per 0.9 seconds.
    /// </summary>
    public void Damage(CharacterBone bone, float power, Vector3 point, Vector3 direction )
    {
        Damage(power);

        if (Time.time - m_lastTimeWhenAddedDecal > 0.9f)
        {
            m_lastTimeWhenAddedDecal = Time.time;
            m_lastStrengthWhenAddedDecal = m_strength;

            DecalSystem.SideDecal side;
            if (bone.GetSide(point, out side))
                Singleton<DecalSystem>.Instance.AddDecal(bone.transform, side);
        }
    }

    #region @ISlideListener implement

    public void OnSlideBegin( Vector3 pos )
    {
    }

    /// <summary>
    /// Needs a swipe longer than 100 screen units, the animated state, no input focus and no
    /// CharacterAnimation playing. A small cast at the current point must also hit the character.
    /// </summary>
    public void OnSlide( Vector3 startPos, Vector3 currPos, SliderTouch touch )
    {
        if ((isSlapped == true)&&(Vector3.Distance(startPos,currPos) > 100.0f))
        if (m_charState != CharState.CS_RAGDOLL_DRAG)
        if ((m_charState == CharState.CS_ANIM)&& (!InputController.Instance.isFocus) && (!m_characterAnimation.IsPlayAnim()))
        {

                Ray ray = Camera.main.ScreenPointToRay(currPos);

                if (Physics.SphereCast(ray, 0.1f, 1000.0f, charMask))
                {
                    Vector3 dir = (currPos - startPos).normalized;

                    // A rightward swipe plays the right hit; leftward or purely vertical swipes (x
                    // not above zero) play the left. Switching from the opposite hit fades over
                    // 0.6 seconds, and repeating the same side is ignored until it returns to
                    // idle.
                    if (dir.x > 0.0f)
                    {
                        if(m_charAnimState != CharAnimState.CAS_RIGHT_HIT)
                        {
                          float fadeLength = 0.0f;
                          if (m_charAnimState == CharAnimState.CAS_LEFT_HIT)
                              fadeLength = 0.6f;
                          SetAnimState(CharAnimState.CAS_RIGHT_HIT, fadeLength);

                          // Damage is applied 0.1 seconds later through CoroutineDelayDamage
                          // rather than immediately.
                          StartCoroutine(CoroutineDelayDamage(0.1f));
                        }
                    }
                    else
                    {
                      if (m_charAnimState != CharAnimState.CAS_LEFT_HIT)
                      {
                          float fadeLength = 0.0f;
                          if (m_charAnimState == CharAnimState.CAS_RIGHT_HIT)
                              fadeLength = 0.6f;
                          SetAnimState(CharAnimState.CAS_LEFT_HIT, fadeLength);

                          StartCoroutine(CoroutineDelayDamage(0.1f));
                      }
                    }

                    if (eventOnSlideOnChar != null)
                        eventOnSlideOnChar();
                }
        }
    }

    /// <summary>
    /// fromLeft plays the right-hit clip. Each new hit plays a random slap sound and has a
    /// one-in-two chance of a front decal. Returns true whenever the cast hits, even if no new hit
    /// started.
    /// </summary>
    public bool DoSlap(bool fromLeft, Vector3 pos)
    {
        if ((isSlapped == true) && (m_charState != CharState.CS_RAGDOLL_DRAG) && (m_charState == CharState.CS_ANIM))
        {

            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;

            if (Physics.SphereCast(ray, 0.1f, out hit, 1000.0f, charMask))
            {
                if (fromLeft)
                {
                    if (m_charAnimState != CharAnimState.CAS_RIGHT_HIT)
                    {
                        float fadeLength = 0.0f;
                        if (m_charAnimState == CharAnimState.CAS_LEFT_HIT)
                            fadeLength = 0.6f;
                        SetAnimState(CharAnimState.CAS_RIGHT_HIT, fadeLength);

                        StartCoroutine(CoroutineDelayDamage(0.1f));

                        if (slapAudioClip.Length > 0)
                        {
                            int ind =  UnityEngine.Random.Range(0, slapAudioClip.Length);
                            m_characterAudio.Play(slapAudioClip[ind], false, 0.6f);
                        }

                        CharacterBone bone = hit.collider.GetComponent<CharacterBone>();
                        if (bone != null)
                        {
                            // Integer Random.Range excludes its upper bound, so this yields 0 or 1
                            // and adds the decal half the time.
                            if (UnityEngine.Random.Range(0, 2) == 1)
                                Singleton<DecalSystem>.Instance.AddDecal(bone.transform, DecalSystem.SideDecal.SD_FRONT);
                        }
                    }
                }
                else
                {
                    if (m_charAnimState != CharAnimState.CAS_LEFT_HIT)
                    {
                        float fadeLength = 0.0f;
                        if (m_charAnimState == CharAnimState.CAS_RIGHT_HIT)
                            fadeLength = 0.6f;
                        SetAnimState(CharAnimState.CAS_LEFT_HIT, fadeLength);

                        StartCoroutine(CoroutineDelayDamage(0.1f));
                        if (slapAudioClip.Length > 0)
                        {
                            int ind = UnityEngine.Random.Range(0, slapAudioClip.Length);
                            m_characterAudio.Play(slapAudioClip[ind], false, 0.6f);
                        }
                    }

                    CharacterBone bone = hit.collider.GetComponent<CharacterBone>();
                    if (bone != null)
                    {
                        if (UnityEngine.Random.Range(0,2) == 1)
                            Singleton<DecalSystem>.Instance.AddDecal(bone.transform, DecalSystem.SideDecal.SD_FRONT);
                    }
                }
                return true;
            }
        }
        return false;
    }

    public void OnSlideEnd( Vector3 pos )
    {
    }

    public void OnTap( Vector3 pos )
    {
    }

    #endregion

    /// <summary>
    /// The switch runs before m_charState is assigned, so each case can test the previous state.
    /// CS_ANIM has no case; entering it only records the state.
    /// </summary>
    public void SetState( CharState state, int index = 0 )
    {
        switch (state)
        {
            case CharState.CS_RAGDOLL_FREE:
                {
                    m_isSetTimeRagdollSleep = false;

                    CharacterBoneIK.ClearActiveBones();
                    if (m_charState == CharState.CS_ANIM)
                    {
                        m_characterAnimation.Stop();
                        // Poses the bones at frame zero of idle before physics takes over from the
                        // animation.
                        this.gameObject.SampleAnimation(idleAnim, 0.0f);
                    }

                    BodiesActivate();

                    m_ragdollToAnimComponent.Stop();

                    // Detaches every anchor with auto mode off, so RemoveRagdollJoint does not
                    // call back into SetState.
                    for (int i = 0; i < m_jointObjects.Length; ++i)
                    {
                          RemoveRagdollJoint(i, false);
                    }

                }
                break;
            case CharState.CS_RAGDOLL_DRAG:
                {
                    if (m_charState == CharState.CS_ANIM)
                    {
                        m_characterAnimation.Stop();
                        this.gameObject.SampleAnimation(idleAnim, 0.0f);
                    }

                    BodiesActivate();
                    m_ragdollToAnimComponent.Stop();
                }
                break;
            case CharState.CS_WAKEUPING:
                {
                    WakeUpFromNirvana();
                }
                break;

        }


        m_charState = state;
    }

    /// <summary>
    /// If CharacterAnimation is playing, it is stopped and the fade becomes 0.5, overriding the
    /// caller's value. A missing hit clip leaves the current animation running, but the state still
    /// changes.
    /// </summary>
    public void SetAnimState( CharAnimState state, float fadeLength = 0.0f )
    {
        if (m_characterAnimation.IsPlayAnim())
        {
            m_characterAnimation.Stop();
            fadeLength = 0.5f;
        }


        switch (state)
        {
            case CharAnimState.CAS_IDLE:
                animation.CrossFade(idleAnim.name, fadeLength);
                break;
            case CharAnimState.CAS_LEFT_HIT:
                {
                    if (leftHitAnim != null)
                        animation.CrossFade(leftHitAnim.name, fadeLength);
                }
                break;
            case CharAnimState.CAS_RIGHT_HIT:
                {
                    if (rightHitAnim != null)
                        animation.CrossFade(rightHitAnim.name, fadeLength);
                }
                break;
        }

        // Every call leaves the character in CS_ANIM, whichever state it was in before.
        SetState(CharState.CS_ANIM);

        m_charAnimState = state;
    }

    /// <summary>
    /// Called each frame from Update. A hit state returns to idle once the legacy animation stops,
    /// or at once when both hit clips are missing.
    /// </summary>
    void _UpdateAnim()
    {
        if (m_charState == CharState.CS_ANIM)
        {
            switch (m_charAnimState)
            {
                case CharAnimState.CAS_LEFT_HIT:
                case CharAnimState.CAS_RIGHT_HIT:
                    {
                        if (animation.isPlaying == false || (leftHitAnim == null && rightHitAnim == null))
                        {
                            SetAnimState(CharAnimState.CAS_IDLE);
                        }
                    }
                    break;
            }
        }
    }

    
    /// <summary>
    /// Uses realtimeSinceStartup, so time scale does not slow the countdown. It re-reads
    /// m_reestablishIndex each step, so hits during the countdown extend it live.
    /// </summary>
    public IEnumerator CoroutineReestablishStregth()
    {
        float delay = delayReestablishStregth;

        float begin = Time.realtimeSinceStartup;
        if(m_isRestoreTimer)
        {
            delay = m_guiTimer.currSecond - 1;
            m_isRestoreTimer = false;
        }

        while (true)
        {
            if (Time.realtimeSinceStartup - begin > delay + m_reestablishIndex)
            {
                m_startReestablishStrength = false;

                m_guiTimer.Hide();

                ReestablishAllStrength();
                yield break;
            }

            // The label shows the seconds remaining, rounded. Example: delay 20, two extra hits
            // and 5.4 seconds elapsed give |5.4 - 22| = 16.6, shown as 17.
            int second = Mathf.Abs(System.Convert.ToInt32( Time.realtimeSinceStartup - begin - (delay + m_reestablishIndex) ));
            m_guiTimer.SetLable( second );
            yield return new WaitForFixedUpdate();
        }

    }
    /// <summary>
    /// Waits the delay in scaled time, then deals 1 damage and adds 5 money. With strength 3, three
    /// slaps bring it to zero.
    /// </summary>
    public IEnumerator CoroutineDelayDamage( float delay )
    {
        yield return new WaitForSeconds(delay);

        Damage(1.0f);
        Singleton<MoneyBar>.Instance.AddMoney(5, true);


        yield break;
    }

    /// <summary>
    /// Returns the root position raised 0.5 units, independent of where the pelvis has moved.
    /// </summary>
    public Vector3 GetPosition()
    {
        Vector3 pos = transform.position;
        pos.y += 0.5f;
        return pos;
    }

    public void BodiesVelocityZeroing()
    {
        foreach (Rigidbody body in ragdollRigidBodies)
            body.velocity = Vector3.zero;
    }

    /// <summary>
    /// Only impacts above 6 release the stuck weapons. Each one ignores character collisions for
    /// 0.7 seconds and is launched along the pelvis direction plus random upward and sideways
    /// offsets.
    /// </summary>
    public void HitOnGround( float impact )
    {
        if (impact > 6.0f)
        {
            foreach (WeaponStuckBehavior weapon in stuckWeapons)
            {
                try
                {
                weapon.rigidbody.isKinematic = false;
                weapon.gameObject.layer = 15;

                weapon.weapon.CharCollisionDelay(0.7f);

                weapon.gameObject.transform.parent = null;
                weapon.rigidbody.velocity = Vector3.zero;


                // The pelvis speed squared is capped at 5, then up to 1 more is added at random,
                // so the launch scale stays between 0 and 6 times impact.
                float vel = pelvis.rigidbody.velocity.sqrMagnitude;

                if (vel > 5.0f)
                    vel = 5.0f;

                vel += UnityEngine.Random.Range(0.0f, 1.0f);

                Vector3 dir = pelvis.rigidbody.velocity.normalized;
                dir.x += UnityEngine.Random.Range(0.0f, 5.0f);
                dir.y += UnityEngine.Random.Range(0.0f, 5.0f);

                // Example: impact 8 with the capped speed 5 plus a random 0.4 gives a scale of
                // 5.4, so the force is 43.2 times dir.
                Vector3 force = dir * impact * vel;

                weapon.rigidbody.AddForce(force, ForceMode.Acceleration);
                }
                catch
                { }
                
            }

            stuckWeapons.Clear();
        }

    }

    /// <summary>
    /// Does nothing when already in free ragdoll. By default it also leaves a dragged character
    /// alone; pass false to force free ragdoll from drag.
    /// </summary>
    public void RagdollFreeEnabled(bool isNotWhenDrag = true)
    {
        if (charState != CharState.CS_RAGDOLL_FREE)
        {
            if (isNotWhenDrag)
            {
                if (charState != CharState.CS_RAGDOLL_DRAG)
                    SetState(CharState.CS_RAGDOLL_FREE);
            }
            else
                SetState(CharState.CS_RAGDOLL_FREE);
        }
    }

    /// <summary>
    /// Takes the first inactive pooled effect and places it offsetOnDir back along the normal, plus
    /// particleOffset. For example, normal (0,0,1) with offset 0.1 moves it 0.1 toward -z. If none
    /// is inactive, nothing plays.
    /// </summary>
    public void ParticleHitPlay(CharacterBone bone, Vector3 point, Vector3 normal, float offsetOnDir)
    {
        foreach (ParticleSystem p in m_particleHitList)
            if (!p.gameObject.activeSelf)
            {
                p.gameObject.SetActive(true);
                p.transform.position = point - normal * offsetOnDir + particleOffset;
                if (isParticleHitAttachCharacter)
                {
                    p.transform.forward = normal;
                    p.transform.parent = bone.transform;
                }
                p.Play();
                break;
            }
    }

    /// <summary>
    /// Like ParticleHitPlay, but always aims along the normal and parents to the bone. It also
    /// plays the first child's particle system if there is one.
    /// </summary>
    public void ParticleHitFountainPlay(CharacterBone bone, Vector3 point, Vector3 normal, float offsetOnDir)
    {
        foreach (ParticleSystem p in m_particleBloodFountainList)
            if (!p.gameObject.activeSelf)
            {
                Transform t = p.transform;
                p.gameObject.SetActive(true);
                p.gameObject.SetActiveRecursively(true);
                t.position = point - normal * offsetOnDir;
                t.forward = normal;
                t.parent = bone.transform;

                if (t.GetChildCount() > 0)
                {
                    ParticleSystem childParticle = t.GetChild(0).particleSystem;
                    if (childParticle != null)
                        childParticle.Play();
                }

                p.Play();
                break;
            }
    }

    /// <summary>
    /// Destroy(p.gameObject) here resolves to the Object.Destroy overload, not this parameterless
    /// method. The pooled effects and the shadow are destroyed separately from the character
    /// object.
    /// </summary>
    public void Destroy()
    {
        m_ragdollToAnimComponent.Stop();

        foreach (ParticleSystem p in m_particleBloodFountainList)
            Destroy(p.gameObject);

        foreach (ParticleSystem p in m_particleHitList)
            Destroy(p.gameObject);

        Destroy(this.gameObject);

        Destroy(m_shadow.gameObject);

    }

    /// <summary>
    /// Copies the materials array, fills every slot and assigns it back, because writing into the
    /// array alone does not update the renderer. Each extra model gets the material as its single
    /// material.
    /// </summary>
    public void SetMaterial( Material material )
    {
        Renderer r = model.renderer;
        Material[] mtrs = r.materials;
        for (int i = 0; i < r.materials.Length; ++i)
            mtrs[i] = material;
        r.materials = mtrs;

        foreach (GameObject o in models)
        {
            r = o.renderer;
            r.material = material;
        }
    }
}
