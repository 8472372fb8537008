/*
 * A drone weapon that creates its bullets through the network agent rather than a local pool, and
 * fires only on the instance under local control. FindComponents must run first: it finds child
 * objects by name, hashes animator parameters, sets the bullet speed and fire-rate timings, and
 * sets myGameObject, without which Shoot does nothing. ActivateWeapon resets the firing flags and
 * animator speed. Shoot spends ammo, plays the muzzle effects and triggers the recoil animation.
 * DeactivateWeapon hides the muzzle particles and light.
 */
using UnityEngine;

public class ShooterDrone : Shooter {

	[Space(10)]
	public GameObject bulletPrefab;

	/// <summary>
	/// Neither branch builds anything, so this weapon keeps no bullet pool.
	/// </summary>
	public override void CreatePool()
	{
        if (slave)
        {
			return;
        }
	}
	public override void Shoot(Quaternion rpcBulletDir, Vector3 rpcBulletPos, int targetId)
	{
		// Non-local copies return here, so only the controlling instance asks the network agent to
		// spawn a bullet.
		if (myGameObject == null || !myGameObject.activeSelf || !localControl)
		{
			return;
		}
		if (weaponManager != null && !weaponManager.CanShoot())
		{
			return;
		}

		networkAgent.ClientSpawn(bulletPrefab.name, false, barrelEndTransform.position, barrelEndTransform.rotation);

		PlayShootEffect(true);
		// A clipSize of zero leaves ammoInClip untouched.
		if (clipSize != 0)
		{
			ammoInClip--;
		}

		if (weaponManager != null)
		{
			weaponManager.UpdateAmmo(-bulletsConsuption);
		}

		if (weaponAnimator != null)
		{
			weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
			weaponAnimator.SetTrigger(animationRecoilTriggerId);
		}
	}
	protected override void PlayShootEffect(bool play)
	{
		if (shootParticles != null)
		{
			// Turning the particle object off and on restarts it, so each shot replays the flash
			// even while the previous one is still playing.
			shootParticles.SetActive(false);
			shootParticles.SetActive(true);
		}
		if (gunAudio != null && SettingsManager.enableSounds)
		{
			gunAudio.Play();
		}
	}
	public override void ActivateWeapon()
	{
		StopAllCoroutines();
		FindNetworkAgent();
		shooting = false;
		halfCdDone = false;
		if (weaponAnimator != null)
		{
			// The exponent softens the speed-up: fireRate 240 gives 4^0.7 ≈ 2.64, against the
			// linear 4 set in FindComponents.
			weaponAnimator.SetFloat(animationSpeedId, Mathf.Pow(fireRate / 60f, 0.7f));
			weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
		}
	}
	protected override void FindComponents()
	{
		gunAudio = GetComponent<AudioSource>();

		// Passing true includes inactive children, so effects that start disabled are still found;
		// if two children share a name, the later one wins.
		foreach (Transform child in transform.GetComponentsInChildren<Transform>(true))
		{
			switch (child.name)
			{
				// Shoot particles
				case "ShootParticle":
					shootParticles = child.gameObject;
					break;

				// Light
				case "ShootLight":
					shootLight = child.GetComponent<Light>();
					break;

				// Bullet spawn
				case "BarrelEnd":
					barrelEndTransform = child;
					break;

				case "ShellOut":
					shellOutTransform = child;
					break;

				default:
					break;
			}
		}
		weaponAnimator = GetComponentInChildren<Animator>();
		animationIndexId = Animator.StringToHash("AnimationIndex");
		animationSpeedId = Animator.StringToHash("AnimationSpeed");
		animationRecoilTriggerId = Animator.StringToHash("ShootTrigger");

		ammoInClip = clipSize;
		if (weaponAnimator != null)
		{
			weaponAnimator.SetFloat(animationSpeedId, fireRate / 60f);
			weaponAnimator.SetInteger(animationIndexId, recoilAnimIndex);
		}
		if (shootLight != null)
		{
			shootLight.enabled = false;
		}
		if (shootParticles != null)
		{
			shootParticles.SetActive(false);
		}
		if (synchronisedWeapon != null)
		{
			synchronisedShooter = synchronisedWeapon.GetComponent<Shooter>();
			if (synchronisedShooter != null)
			{
				synchronisedShooter.SetSlave();
			}
		}
		if (bulletPrefab != null)
		{
			try
			{
				// A speed above 20 becomes 90, so 15 stays 15 and 50 becomes 90; a prefab without
				// Bullet throws and falls back to 999.
				bulletSpeed = bulletPrefab.GetComponent<Bullet>().bulletSpeed;
				if (bulletSpeed > 20)
				{
					bulletSpeed = 90f;
				}
			}
			catch
			{
				bulletSpeed = 999f;
			}
		}
		else
		{
			bulletSpeed = 999f;
		}

		if (synchronisedWeapon != null)
		{
			synchronisedWeapon.GetComponent<Shooter>().SetSlave();
		}
		// fireRate / 30 is truncated, capped at 5 and raised from 0 to 1: 120 gives 4, 600 gives
		// 5, and 20 gives 1.
		maxBulletInQueue = (int)(fireRate / 30f);
		maxBulletInQueue = maxBulletInQueue < 5 ? maxBulletInQueue : 5;
		maxBulletInQueue = maxBulletInQueue == 0 ? 1 : maxBulletInQueue;
		// For 120 shots a minute this gives 0.25 s, a full cooldown of 0.5 s (one shot per 60 /
		// fireRate seconds), and a cached wait of 0.25 s.
		halfCoolDown = 30f / fireRate;
		cooldownTime = 2 * halfCoolDown;
		shootFireWait = new WaitForSeconds(halfCoolDown);

		myGameObject = gameObject;
	}
	protected override void DeactivateWeapon()
	{
		if (shootParticles != null)
		{
			shootParticles.SetActive(false);
		}

		if (shootLight != null)
		{
			shootLight.enabled = false;
		}
	}
}
