/*
 * Base weapon logic that turns fire requests into timed shots. StartFire starts the ShootCor loop
 * unless one is already running, and that loop calls the virtual Shoot once per cooldown of 60 /
 * fireRate seconds. Within that loop, a synchronised slave weapon fires at the half-cooldown mark,
 * and firing pauses after each burst. FindComponents runs once, from Awake or InitializeShooter,
 * to find child transforms by name and derive timing values. Subclasses provide Shoot and pooling,
 * while this class owns reload, animator parameters, muzzle effects and looping sound. Shooting
 * state is mirrored to the WeaponManager through ShootingFact, and OnEnable and OnDisable reset
 * the coroutines and flags.
 */
using UnityEngine;
using System.Collections;

public class Shooter : MonoBehaviour
{
	public enum WeaponType { PistolSmall, Pistol, Rifle, SMG, Shotgun, PistolAuto, Lower, Upper }

	public  int weaponId = 1;
	public float distance = 100.0F;

	[Space(10)]
	[Header ("Overrided by ItemsStatsContainer")]
	public float damage;
	/// <summary>
	/// Shots per minute: a full cooldown lasts 60 / fireRate seconds, and below 120 the weapon sets
	/// shootByRPC.
	/// </summary>
	public float fireRate;
	public Vector2 recoilValues;
	public float aimingTime;
	public float shootDelayTime;
	public bool disableAutoAim;
	public GameObject synchronisedWeapon;

	/// <summary>
	/// Zero means no burst limit; otherwise, after this many shots ShootCor waits burstCooldownTime
	/// before firing again.
	/// </summary>
	public int burstSize;
	public float burstCooldownTime;
	/// <summary>
	/// Zero turns off clip counting in Shoot and the automatic reload for non-player weapons.
	/// </summary>
	public int clipSize;

	public  GameObject shellPrefab;

	[Space(10)]
	[Header("Shooter base settings")]
	public float shootHeat = 0.1f;
	/// <summary>
	/// Passed negated to WeaponManager.UpdateAmmo on each shot.
	/// </summary>
	public float bulletsConsuption = 1f;
	public  int   startAmmo = 999;
	public float reloadTime = 1f;
	public int recoilAnimIndex = 3;
	public int reloadAnimIndex = 1;
	public WeaponType weaponType = WeaponType.Rifle;

	[Space(10)]
	[Header("Shooter audio settings")]
	public AudioSource reloadAudio;
	public bool randomSoundPitch;
	public bool loopShootSound;

	[Header("Shooter animation settings")]
	[Space(10)]
	public Animator weaponAnimator;
	public bool constantAnimation;
	public Vector3 rightHandPosOffset;
	public bool playAttackBodyAnimation;
	
	[Header("Shooter network settings")]
	[Space(10)]
	public bool specialWeapon;
	public bool rpcSendPosition;
	public bool rpcSendRotation;

	[Space(10)]
	public Sprite weaponSprite;


	protected bool shootByRPC;
	/// <summary>
	/// Set on the weapon named by another shooter's synchronisedWeapon. A slave ignores StartFire,
	/// is fired by its master at half cooldown, and skips looping shoot sounds.
	/// </summary>
	protected bool slave;


	protected bool constantAnimationIsPlaying;
	protected int weaponIndex;
	protected int bulletNum;
	/// <summary>
	/// Shots in the current run of fire. ShooterBullet uses it to widen spread and scale recoil,
	/// and StopFire, a reload or a burst end sets it back to 0.
	/// </summary>
	protected int bulletInQueue;
	protected int maxBulletInQueue;
	protected int ammoInClip;
	protected int ammoInBurst;

	protected bool initialized;
	protected bool isPlayer;

	protected GameObject shootParticles;
	protected Transform barrelEndTransform;
	protected Transform shellOutTransform;
	protected Transform leftHandPosition;
	protected Transform mainCameraTransform;
	protected Transform myTransform;

	protected Vector3 barrelEndPosition;
	protected int enemyMultyply = 1;

	protected Vector2 recoilValuesCorrected;
	protected Quaternion barrelEndRotation;
	
	protected Light shootLight;

	protected bool shooting;
	protected bool reloading;
	protected bool shootingThis;
	protected bool halfCdDone;
	protected bool cdDone;

	protected bool localControl;
	protected bool localGame;

	protected Shooter synchronisedShooter;

	protected AudioSource gunAudio;

	protected float bulletSpeed;
	protected float cooldownTime;
	protected float halfCoolDown;
	protected float cooldownTimePassed;

	protected float startSoundPitch;

	protected float distanceToCamera;
	protected float dotToCamera;

	protected int animationIndexId;
	protected int animationSpeedId;
	protected int animationRecoilTriggerId;

	protected GameObject myGameObject;
	protected NetworkAgent networkAgent;

	protected WeaponManager weaponManager;
	protected PlayerController playerController;
	protected PlayerAnimationControl playerAnimationControl;

	protected WaitForSeconds shootFireWait;
	protected Coroutine shootDelayCoroutine;


	[SerializeField]
	protected bool shootingFact;
	/// <summary>
	/// Keeps StartFire from starting a second ShootCor while one is still running.
	/// </summary>
	protected bool shootingCorRunning;
	protected bool isNaN;
	protected bool isZero;

	void Awake()
	{
		FindComponents();
		CreatePool();
	}
	
	bool ShootingFact { set
	{
		shootingFact = value;
		// Special weapons keep this state to themselves; all others forward it, so weaponManager
		// must be assigned before firing.
		if (specialWeapon)
			return;
		weaponManager.ShootingFact = value;
	}}

	public int WeaponIndex { get { return weaponIndex; } set
	{
		weaponIndex = value;
	} }

	public Transform LeftHandPosition { get { return leftHandPosition; } }

	public WeaponManager WeaponManager { get { return weaponManager; } set
	{
		weaponManager = value;
	} }

	public AudioSource GunAudio { get { return gunAudio; } set
	{
		gunAudio = value;
	} }

	public GameObject ShootParticles { get { return shootParticles; } set
	{
		shootParticles = value;
	} }

	public virtual void CreatePool()
	{

	}

	void OnEnable()
	{
		ActivateWeapon();
	}

	public void SetSlave()
	{
		slave = true;
	}

	public virtual void ActivateWeapon()
	{
		StopAllCoroutines();
		FindNetworkAgent();

		shooting = false;
		halfCdDone = false;
	}

	protected virtual void DeactivateWeapon()
	{

	}

	public virtual void Shoot(Quaternion rpcBulletDir, Vector3 rpcBulletPos, int targetId = -1)
	{
		
	}

	public void InitializeShooter()
	{
		// Lets other code force setup before Awake; the guard inside FindComponents makes repeated
		// calls do nothing.
		if (initialized)
			return;
		FindComponents();
	}
	
	protected  virtual void FindComponents()
	{
		if (initialized)
			return;
		myTransform = transform;

		ComponentFinder componentFinder = GetComponentInParent<ComponentFinder>();
		playerController = componentFinder != null ? componentFinder.GetComponent<PlayerController>() : null;
		isPlayer = playerController == null ? false : true;
		if (componentFinder != null)
		{
			playerAnimationControl = componentFinder._PlayerAnimationControl();
		}

		// Weapons slower than 120 shots a minute, such as 90, send a shoot RPC from their subclass
		// on each shot; remote copies of faster weapons run their own fire loop from StartFire.
		shootByRPC = fireRate < 120.0F ? true : false;
		
		if (gunAudio == null)
			gunAudio = GetComponent<AudioSource>();

		if (gunAudio != null)
			startSoundPitch = gunAudio.pitch;
		
		// Searches this object and every descendant, inactive ones included, by case-insensitive
		// name. The first match for each slot wins, and continue stops one child from filling two
		// slots.
		foreach (Transform child in transform.GetComponentsInChildren<Transform>(true))
		{
			if (shootParticles == null && child.name.IndexOf("ShootParticle", System.StringComparison.OrdinalIgnoreCase) != -1)
			{
				shootParticles = child.gameObject;
				continue;
			}


			if (barrelEndTransform == null && child.name.IndexOf("BarrelEnd", System.StringComparison.OrdinalIgnoreCase) != -1)
			{
				barrelEndTransform = child;
				continue;
			}

			if (leftHandPosition == null && child.name.IndexOf("LeftHandPos", System.StringComparison.OrdinalIgnoreCase) != -1)
			{
				leftHandPosition = child;
				continue;
			}

			if (shellOutTransform == null && child.name.IndexOf("ShellOut", System.StringComparison.OrdinalIgnoreCase) != -1)
			{
				shellOutTransform = child;
				continue;
			}
		}

		if (weaponAnimator == null)
			weaponAnimator = GetComponentInChildren<Animator>();

		animationIndexId = Animator.StringToHash("AnimationIndex");
		animationSpeedId = Animator.StringToHash("AnimationSpeed");
		animationRecoilTriggerId = Animator.StringToHash("ShootTrigger");

		ammoInClip = clipSize;

		if (weaponAnimator != null)
		{
			weaponAnimator.SetFloat(animationSpeedId, fireRate / 60.0F);
			weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
			// For non-constant animations the speed is damped: fireRate 600 gives 10 shots per
			// second, and 10 raised to 0.7 is about 5.
			if(weaponAnimator != null && constantAnimation == false)
			{
				weaponAnimator.SetFloat(animationSpeedId, Mathf.Pow(fireRate / 60.0F,0.7f));
				weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
			}
		}


		if (shootLight != null)
		shootLight.enabled = false;
        if (shootParticles != null)
			shootParticles.SetActive(false);
		
		if (synchronisedWeapon != null)
		{
			synchronisedShooter = synchronisedWeapon.GetComponent<Shooter>();
			if (synchronisedShooter != null)
			{
				synchronisedShooter.SetSlave();
			}
		}

		bulletSpeed = 999f;

		if (synchronisedWeapon != null)
			synchronisedWeapon.GetComponent<Shooter>().SetSlave();

		// Spread queue limit: fireRate / 30 truncated, capped at 5 and raised to at least 1. For
		// example, 90 gives 3, 600 gives 5 and 20 gives 1.
		maxBulletInQueue = (int)(fireRate / 30f);
		maxBulletInQueue = maxBulletInQueue < 5 ? maxBulletInQueue : 5;
		maxBulletInQueue = maxBulletInQueue == 0 ? 1 : maxBulletInQueue;

		// Because fireRate is per minute, fireRate 600 gives a 0.05 s half and a 0.1 s full
		// cooldown.
		halfCoolDown = 30.0F / fireRate;

		cooldownTime = halfCoolDown * 2.0F;
		shootFireWait = new WaitForSeconds (halfCoolDown);
		myGameObject = gameObject;

		ammoInBurst = burstSize;

		// Captured once; PlayShootEffect uses it to cull effects by distance and facing.
		mainCameraTransform = ObjectFinder.GetCamera().transform;

		initialized = true;
	}

	/// <summary>
	/// Recomputes only the cooldowns after fireRate changes, not maxBulletInQueue, shootByRPC or
	/// the animator speed.
	/// </summary>
	public void ReinitializeStats()
	{
		halfCoolDown = 30.0F / fireRate;
		cooldownTime = halfCoolDown * 2.0F;
		shootFireWait = new WaitForSeconds(halfCoolDown);
	}

	public void StartFire()
	{
		if (slave)
			return;

		if (!isActiveAndEnabled)
			return;

		if (!localControl)
		{
			if (shootByRPC)
				return;

			// Remote copies start each fire session with a full burst.
			ammoInBurst = burstSize;
		}

		shooting = true;

		// If a loop is still running, for example finishing a cooldown or burst pause, setting
		// shooting is enough to keep it going.
		if (!shootingCorRunning)
		{
			shootCor = StartCoroutine(ShootCor());
		}
			
		if (synchronisedShooter != null)
				synchronisedShooter.PlayConstantWeaponAnimation();
			PlayConstantWeaponAnimation();
		
	}
	Coroutine shootCor;
	Coroutine reloadCor;
	/// <summary>
	/// Only clears the flag; the running ShootCor finishes its current cooldown and any burst pause
	/// before it exits.
	/// </summary>
	public void StopFire()
	{
		if (shooting)
			shooting = false;
		bulletInQueue = 0;

		if (synchronisedShooter != null)
			synchronisedShooter.ResetConstantWeaponAnimation();
		ResetConstantWeaponAnimation();

		CheckStopShootEffect();
	}

	public void ReloadWeapon(bool manual)
	{
		reloadCor = StartCoroutine (ReloadCor(manual ? 0.0f : reloadTime) );
	}

	/// <summary>
	/// Stops only the reload sound; ReloadCor keeps running and still refills the clip.
	/// </summary>
	public void CancelReload()
	{
		if (SettingsManager.enableSounds && reloadAudio != null)
		{
			if (reloadAudio.isPlaying)
				reloadAudio.Stop();
		}
	}

	protected IEnumerator ReloadCor(float _reloadCorTime)
	{
		reloading = true;
		CheckStopShootEffect();

		if (SettingsManager.enableSounds && reloadAudio != null)
		{
			if (!reloadAudio.isPlaying)
				reloadAudio.Play();
		}
		// A timer of its own, so a reload and the fire loop's cooldown don't shorten each other.
		float reloadTimePassed = 0f;
		while (reloadTimePassed < reloadTime)
		{
			reloadTimePassed += Time.deltaTime;
			yield return null;
		}
		// Clip, burst and spread queue are restored only after the whole reload wait.
		ammoInClip = clipSize;
		ammoInBurst = burstSize;
		bulletInQueue = 0;
		reloading = false;
	}

	protected IEnumerator ShootCor()
	{
		while (shooting)
		{
			ShootingFact = true;
			shootingCorRunning = true;

			// During a reload the loop yields one frame per pass, and ShootingFact stays true
			// while it waits.
			if (reloading)
			{
				yield return null;
				ShootingFact = false;
				shootingCorRunning = false;
			}
			else
			{  
				// Locally controlled non-player weapons reload through the manager once an
				// enforced clip is empty.
				if (localControl && !isPlayer)
					if (ammoInClip <= 0 && clipSize != 0)
						weaponManager.ReloadShootersNonPlayer();

				if (weaponManager == null || weaponManager.CanShoot())
				{
					// Aimed RPC weapons pass the network agent's look target along with the shot.
					if (shootByRPC && weaponManager != null && weaponManager.Aimed)
						Shoot(Quaternion.identity, Vector3.zero, networkAgent.LookAtTargetId);
					else
						Shoot(Quaternion.identity, Vector3.zero, -1);
					// Counted after Shoot, so the shot just fired sees the previous count.
					bulletInQueue++;
					

					PlayConstantWeaponAnimation();

					if (playerAnimationControl != null)
						playerAnimationControl.PlayRecoilAnimation(true);

					if (playAttackBodyAnimation)
						networkAgent.SendAttackAnimationRPC();
				}

				halfCdDone = false;
				cooldownTimePassed = 0;
				// Waits a full cooldown frame by frame. At the halfway point the slave weapon
				// fires, if firing is still on, and the recoil pose is released, so a dual pair
				// alternates its shots.
				while (cooldownTimePassed < halfCoolDown * 2 )
				{
					if (!halfCdDone && cooldownTimePassed >= halfCoolDown)
					{
						halfCdDone = true;
						if (synchronisedShooter != null)
						{
							if (shooting)
							{
								synchronisedShooter.Shoot(Quaternion.identity, Vector3.zero);
								synchronisedShooter.PlayConstantWeaponAnimation();
							}
						}

						if (playerAnimationControl != null)
							playerAnimationControl.PlayRecoilAnimation(false);
						if (!constantAnimation)
							ResetWeaponAnimation();
					}

					cooldownTimePassed += Time.deltaTime;

					yield return null;
				}

				CheckStopShootEffect();
				if (synchronisedShooter != null)
					synchronisedShooter.ResetWeaponAnimation();

				// Burst pause: with burstSize 3 and burstCooldownTime 0.5, the weapon fires three
				// shots, waits 0.5 s with ShootingFact false, then refills the burst.
				if (ammoInBurst <= 0 && burstSize != 0)
				{
					if (synchronisedShooter != null)
						synchronisedShooter.ResetConstantWeaponAnimation();
					ResetConstantWeaponAnimation();
					cooldownTimePassed = 0;
					while (cooldownTimePassed < burstCooldownTime)
					{
						cooldownTimePassed += Time.deltaTime;
						ShootingFact = false;
						yield return null;
					}

					ammoInBurst = burstSize;
					bulletInQueue = 0;
				}
				ShootingFact = false;
				// No frame passes between here and the next pass setting it true again, so
				// StartFire sees no gap while firing continues.
				shootingCorRunning = false;
			}
		}


	}

	/// <summary>
	/// Stops the fire and reload loops and refills clip and burst; shooting is left as is, so
	/// firing resumes only on the next StartFire.
	/// </summary>
	public void ResetWeaponCooldown()
	{
		if (shootCor != null)
		{
			StopCoroutine(shootCor);
		}
		if (reloadCor != null)
		{
			StopCoroutine(reloadCor);
		}
		reloading = false;
        shootingCorRunning = false;
		ShootingFact = false;
		cooldownTimePassed = 0f;
		ammoInClip = clipSize;
		ammoInBurst = burstSize;
	}

	/// <summary>
	/// Per-shot recoil for non-constant weapons: PlayWeaponAnimation sets the index and trigger,
	/// and this puts the index back to 0 at half cooldown.
	/// </summary>
	public void ResetWeaponAnimation()
	{
		if (constantAnimation)
			return;

		if (weaponAnimator == null)
			return;

		weaponAnimator.SetInteger(animationIndexId, 0);
		weaponAnimator.ResetTrigger(animationRecoilTriggerId);

	}

	public void PlayWeaponAnimation()
	{
		if (constantAnimation)
			return;

		if (weaponAnimator == null)
			return;

		weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
		weaponAnimator.SetTrigger(animationRecoilTriggerId);

	}

	public void ResetConstantWeaponAnimation()
	{
		// Constant weapons play a looping animation; constantAnimationIsPlaying makes the play and
		// reset calls repeat-safe so shots don't retrigger it.
		if (!constantAnimation)
			return;
		
		if (weaponAnimator == null)
			return;
		
		if (!constantAnimationIsPlaying)
			return;

		weaponAnimator.SetInteger(animationIndexId, 0);

		constantAnimationIsPlaying = false;
	}
	
	public void PlayConstantWeaponAnimation()
	{
		if (!constantAnimation)
			return;

		if (weaponAnimator == null)
			return;

		if (constantAnimationIsPlaying)
			return;

		weaponAnimator.SetFloat(animationSpeedId, fireRate / 60.0F);
		weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
		weaponAnimator.SetTrigger(animationRecoilTriggerId);

		constantAnimationIsPlaying = true;
	}

	public void ReplaceShootParticles(GameObject _shootParticlesPrefab)
	{
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;

		if (shootParticles != null)
		{
			pos = shootParticles.transform.localPosition;
			rot = shootParticles.transform.localRotation;
			
			Destroy(shootParticles);
		}

		// The new effect is spawned from the prefab with barrelEndTransform, takes the old
		// effect's local pose, and stays inactive until a shot toggles it.
		shootParticles = _shootParticlesPrefab.Spawn(barrelEndTransform);
		shootParticles.transform.localPosition = pos;
		shootParticles.transform.localRotation = rot;
		shootParticles.SetActive(false);
    }

	protected virtual void PlayShootEffect(bool play)
	{
		if (mainCameraTransform != null)
		{
			distanceToCamera = Vector3.Distance(mainCameraTransform.position, myTransform.position);
			dotToCamera = Vector3.Dot(mainCameraTransform.forward, myTransform.position - mainCameraTransform.position);
		}


		// Toggling off then on restarts the effect. It plays only within 30 units and in front of
		// the camera (positive dot); shells spawn only within 15.
		if (shootParticles != null && distanceToCamera < 30f && dotToCamera > 0)
		{
			shootParticles.SetActive(false);
			shootParticles.SetActive(true);
		}
			


		if (shellPrefab != null && dotToCamera > 0f && distanceToCamera < 15.0f && shellOutTransform != null)
		{
			shellPrefab.Spawn(shellOutTransform.position, shellOutTransform.rotation);
		}

		if (loopShootSound)
		{
			// A slave never drives a looping shoot sound.
			if (slave)
				return;
		}

		if (SettingsManager.enableSounds && gunAudio != null)
		{
			if (randomSoundPitch)
				gunAudio.pitch = startSoundPitch * Random.Range(0.95f, 1.05f);

			if (loopShootSound)
			{
				if (!gunAudio.isPlaying)
					gunAudio.Play();
			}
			else
			{
				gunAudio.Play();
			}
		}
	}

	protected void CheckStopShootEffect()
	{
		// Only looping sounds on a non-slave are stopped here, and only while shootingFact is set
		// or sounds are off.
		if (!loopShootSound)
			return;

		if (slave)
			return;

		if (shootingFact || !SettingsManager.enableSounds)
		{
			if (gunAudio.isPlaying)
				gunAudio.Stop();
		}
	}

	public virtual void InstantFire()
	{

	}

	public void setButtonText()
	{

	}

	public float GetBulletSpeed()
	{
		return bulletSpeed;
	}

	public float GetShootHeat()
	{
		return shootHeat;
	}

	protected void FindNetworkAgent()
	{
		// With no NetworkAgent on the root, the weapon counts as offline and locally controlled;
		// otherwise isPlayer is re-derived from the agent's PlayerController.
		if (networkAgent == null)
			networkAgent = transform.root.GetComponent<NetworkAgent>();
		
		if (networkAgent != null)
		{
			isPlayer = networkAgent.GetComponent<PlayerController> () != null;
			localControl = networkAgent.LocalControl;
		}
		else
		{
			localControl = true;
		}	
	}

	public void CheckLocalControl()
	{
		// Re-reads localControl from the cached agent; does nothing if none was found.
		if (networkAgent != null)
			localControl = networkAgent.LocalControl;
	}

	void OnDisable()
	{
        StopAllCoroutines();

        shooting = false;
		halfCdDone = false;
		shootingThis = false;

        // The backing field is cleared directly, bypassing the setter's forwarding to
        // weaponManager.
        shootingFact = false;
        shootingCorRunning = false;

        reloading = false;


        DeactivateWeapon();
	}
}
