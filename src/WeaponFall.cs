/*
 * Drops a weapon straight down at speed units per second, optionally spinning it, until it meets a
 * character collider or the bottom screen collider. A character hit plays a particle on the bone
 * unless isBuck is set, then raises OnHitCharacter. Reaching the ground raises OnHitGround. Either
 * way the object is deactivated rather than destroyed, and Init can reactivate it with a fresh
 * random spin.
 */
using UnityEngine;

public class WeaponFall : WeaponBehavior
{
	public delegate void OnHitCharacterEvent(WeaponFall weaponFall, CharacterBone bone);

    public delegate void OnHitGroundEvent(WeaponFall weaponFall);

    public GameObject groundParticle;

    public GameObject hitParticle;

    public Vector3 speedRotate;

    public float speed = 1f;

    public bool isRotate = true;

    public float minSpeedRotate = 10f;

    public float maxSpeedRotate = 10f;

    public bool isBuck;

    public OnHitCharacterEvent OnHitCharacter;

    public OnHitGroundEvent OnHitGround;

	// Use this for initialization
	void Start () 
	{
        this.Init();
	}

    public void Init()
    {
        float multiplier = 1f;
        // The integer Range excludes its maximum, so this picks 0 or 1 and reverses the spin half
        // the time.
        if (UnityEngine.Random.Range(0, 2) == 1)
        {
            multiplier = -1f;
        }
        gameObject.SetActive(true);
        if (this.isRotate)
        {
            // Only axes already above 0.01 receive spin, and all of them get the same random speed
            // and sign. For example, (1, 0, 1) with a value of -12 becomes (-12, 0, -12).
            float value = UnityEngine.Random.Range(minSpeedRotate, maxSpeedRotate) * multiplier;
            if (speedRotate.x > 0.01f)
            {
                speedRotate.x = value;
            }
            if (speedRotate.y > 0.01f)
            {
                speedRotate.y = value;
            }
            if (speedRotate.z > 0.01f)
            {
                speedRotate.z = value;
            }
        }
    }
	
	// Update is called once per frame
	void Update () 
	{
        Vector3 position = transform.position;
        position.y -= speed * Time.deltaTime;
        transform.position = position;
        if (this.isRotate)
        {
            Vector3 rotation = transform.eulerAngles;
            rotation += speedRotate * Time.deltaTime;
            transform.eulerAngles = rotation;
        }
	}

    void FixedUpdate()
    {
        // Landing means the bottom of the weapon's collider has reached the top of the bottom
        // screen collider. The reported point is the weapon's position lowered to that bottom.
        if (collider.bounds.min.y <= Singleton<ScreenColliders>.Instance.bodyBottom.collider.bounds.max.y)
        {
            Vector3 position = transform.position;
            position.y = collider.bounds.min.y;
            this.HitOnGround(position);
        }
    }

	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.layer == Singleton<WeaponController>.Instance.layerChar)
        {
            CharacterBone bone = other.GetComponent<CharacterBone>();
            // A collider on the character layer without a CharacterBone skips the particle. It
            // still raises OnHitCharacter with a null bone and still hides the weapon.
            if (bone)
            {
                Vector3 direction = base.CameraDirection();
                if (this.isBuck == false)
                {
                    bone.character.ParticleHitPlay(bone, base.transform.position, direction, particleOffsetOnDir);
                }
            }
            if (this.OnHitCharacter != null)
            {
                this.OnHitCharacter.Invoke(this, bone);
            }
            // Deactivating the object also stops Update and FixedUpdate until Init reactivates it.
            this.Hide();
        }
	}

    public void HitOnGround(Vector3 point)
    {
        if (OnHitGround != null)
        {
           OnHitGround.Invoke(this);
        }
        this.Hide();
    }

    /// <summary>
    /// Unlike Hide, this removes the GameObject for good.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
