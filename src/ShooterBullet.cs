/*
 * Projectile weapon. Shoot spawns bulletsAtOnce bullets at the barrel end, either at once or after
 * shootDelayTime under local control, each with random or evenly fanned spread. It then plays
 * muzzle effects, spends ammo, applies recoil and, for slow-firing weapons, sends an RPC. Bullets
 * come from a bulletPrefab pool, or through the network agent when the prefab has
 * NetworkAgentBullet, in which case only the controlling side spawns them. An incoming RPC
 * rotation or position replaces the barrel value unless it is identity or zero.
 */
using UnityEngine;
using System.Collections;

public class ShooterBullet : Shooter
{
	[Space(10)]
	public GameObject bulletPrefab;
	protected GameObject bullet;
 
	public int bulletsAtOnce;
	public int maxBulletsOnScene;

	protected bool networkedBullet;

	//rpc coords
	protected Quaternion rpcRotation;
	protected Vector3 rpcCoord;

	//some gun settings
	public float spreadX = 3f;
	public float spreadY = 3f;
	public bool chaoticSpread = true;

	public override void CreatePool()
	{
		if (slave)
			return;

		if (bulletPrefab != null)
			bulletPrefab.CreatePool(1);

		if(shellPrefab!=null)
			shellPrefab.CreatePool(1);
	}

	public void SetBulletPrefab(GameObject _newPrefab)
	{
		bulletPrefab = _newPrefab;
		if (bulletPrefab != null)
			bulletPrefab.CreatePool(1);
	}

	public override void Shoot(Quaternion _rpcBulletDir, Vector3 _rpcBulletPos, int _targetId)
	{
		//check if the object isn't destroyed
		if (myGameObject == null || myGameObject.activeSelf == false) return;
		if (weaponManager != null) if (!weaponManager.CanShoot()) return;
		
		// Remote copies ignore shootDelayTime and spawn at once.
		if (shootDelayTime == 0f || !localControl) 
			SpawnBullet(_rpcBulletDir, _rpcBulletPos, _targetId);
		else
			shootDelayCoroutine = StartCoroutine(ShootDelayCor(_rpcBulletDir, _rpcBulletPos, _targetId));
	}

	private IEnumerator ShootDelayCor(Quaternion _rpcBulletDir, Vector3 _rpcBulletPos, int _targetId)
	{
		float delayTime = 0f;

		while (delayTime < shootDelayTime)
		{
			yield return null;
			delayTime += Time.deltaTime;
		}

		SpawnBullet(_rpcBulletDir, _rpcBulletPos, _targetId); 
	}

	private void SpawnBullet(Quaternion _rpcBulletDir, Vector3 _rpcBulletPos, int _targetId)
	{
		bullet = null;
		bulletNum = 0;

		for (bulletNum = 0; bulletNum < bulletsAtOnce; bulletNum++)
		{
			if (chaoticSpread)
			{
				// Integer division keeps spread at its base until bulletInQueue reaches
				// maxBulletInQueue, then multiplies it: with a limit of 5, a queue of 5 doubles
				// the spread and 10 triples it.
				barrelEndRotation = Quaternion.Euler(Random.Range(-spreadX, spreadX) * (1 + bulletInQueue / maxBulletInQueue), 
					Random.Range(-spreadY, spreadY) * (1 + bulletInQueue / maxBulletInQueue), 0f);
				
				if (bulletsAtOnce > 1)
				{
					// With multiple pellets the queue grows per pellet but stops near the limit.
					bulletInQueue = bulletInQueue > maxBulletInQueue ? maxBulletInQueue : bulletInQueue + 1;
				}
			}
			else
			{
				// Pellets fan evenly across spreadY, e.g. 3 pellets and spreadY 6 give -3, 0, 3
				// degrees. A single bullet flies straight.
				barrelEndRotation = bulletsAtOnce > 1 ? Quaternion.Euler(0.0f, spreadY * ((bulletNum * 1.0f) / (bulletsAtOnce * 1.0f - 1.0f) - 0.5f), 0f) : Quaternion.identity;
			}

			// Identity and zero mean no value was sent, so the local spread is applied on top of
			// the barrel's rotation and the barrel position is used.
			barrelEndRotation = _rpcBulletDir == Quaternion.identity ? barrelEndRotation * barrelEndTransform.rotation : _rpcBulletDir;
			barrelEndPosition = _rpcBulletPos == Vector3.zero ? barrelEndTransform.position : _rpcBulletPos;

            if (networkedBullet)
            {
                // Networked bullets are spawned only by the controlling side; other copies spawn
                // nothing.
                if (localControl)
                {
                    bullet = networkAgent.ClientSpawn(bulletPrefab.name, false, barrelEndPosition, barrelEndRotation);
                    bullet.GetComponent<Bullet>().SetBullet(networkAgent.PlayerIdAi, networkAgent.TeamIdAi, damage, distance, _targetId);
                }
            }
			else
			{
				bullet = bulletPrefab.Spawn(barrelEndPosition, barrelEndRotation);
				bullet.GetComponent<Bullet>().SetBullet(networkAgent.PlayerIdAi, networkAgent.TeamIdAi, damage, distance, _targetId);
				
			}
		}
		

		//local bullet visual effect and calculations
		PlayShootEffect(true);

		if (clipSize != 0)
			ammoInClip--;
		if (burstSize != 0)
			ammoInBurst--;

		if (weaponManager != null)
			weaponManager.UpdateAmmo(-bulletsConsuption);

		if (localControl && playerController != null && playerController.enabled)
		{
			if (!shootByRPC)
			{
				// When bulletInQueue is 0 the recoil is halved, so recoilValues (2, 4) gives (1,
				// 2); from 1 onwards the full recoil applies.
				recoilValuesCorrected = bulletInQueue < 2 ? recoilValues / (2 - bulletInQueue) : recoilValues;
			}
			else
			{
				recoilValuesCorrected = recoilValues;
			}
			playerController.VisualizeRecoil(recoilValuesCorrected);
		}

		if (!constantAnimation)
			PlayWeaponAnimation();

		if (shootByRPC)
		{
			// The aim is sent only with the option on; multi-pellet weapons send identity so
			// receivers roll their own spread instead of copying the last pellet.
			rpcRotation = !rpcSendRotation || bulletsAtOnce > 1 ? Quaternion.identity : barrelEndRotation;
			// Zero tells receivers to use their own barrel position.
			rpcCoord = rpcSendPosition ? barrelEndTransform.position : Vector3.zero;
			networkAgent.SendShootRPC(specialWeapon, weaponIndex, rpcRotation, rpcCoord, _targetId);
		}
	}

	protected override void FindComponents()
	{
		base.FindComponents();

		if (bulletPrefab != null)
		{
			try
			{ 
			//Bullets with velocity less than 20 units per second will not have speed multiplication bonus
			bulletSpeed = bulletPrefab.GetComponent<Bullet>().bulletSpeed;
			// Any speed above 20 is replaced by 90.
			if (bulletSpeed > 20f)
				bulletSpeed = 90f;

			//If the bullet prefab have networkBullet script then we'll use networkSpawn
			if (bulletPrefab.GetComponent<NetworkAgentBullet>() != null)
				networkedBullet = true;
			}
			catch
			{
				// A prefab with no Bullet component falls back to 999, the same as having no
				// prefab.
				bulletSpeed = 999f;
			}
		}
		else
		{
			bulletSpeed = 999f;
		}
	}


	protected override void DeactivateWeapon()
	{
		// Hides the muzzle particles and light when the weapon is disabled.
		base.DeactivateWeapon();

		if (shootParticles != null)
			shootParticles.SetActive(false);

		if (shootLight != null)
			shootLight.enabled = false;
	}
}
