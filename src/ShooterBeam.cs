/*
 * Beam weapon. Each Shoot restarts a child beam object by toggling it off and on, then tags its
 * Bullet with the shooter's player and team ids and the damage. It also spends clip, burst and
 * manager ammo, applies recoil, and sends a shoot RPC for slow-firing weapons. The beam sound
 * plays only when not already playing, with up to 15 percent random pitch. ReplaceStaticBullet
 * swaps the beam object but keeps its parent and local pose.
 */
using UnityEngine;

public class ShooterBeam : Shooter
{
	[Space(10)]
	public GameObject bulletStatic;
	protected Bullet myStaticBullet;

	


	public override void Shoot(Quaternion rpcBulletDir, Vector3 rpcBulletPos, int targetId)
	{
		//check if the object isn't destroyed
		if (myGameObject == null || myGameObject.activeSelf == false) return;
		if (weaponManager != null) if (!weaponManager.CanShoot()) return;
		
		BulletStaticActivate (false);
		BulletStaticActivate (true);

		if (SettingsManager.enableSounds && gunAudio != null && !gunAudio.isPlaying)
		{
			if (randomSoundPitch)
				gunAudio.pitch = startSoundPitch * Random.Range(0.85f, 1.15f);

			gunAudio.Play();
		}
		
		if (myStaticBullet != null)
			myStaticBullet.SetBullet(networkAgent.PlayerIdAi, networkAgent.TeamIdAi, damage, 0f, -1);

		if (clipSize != 0)
			ammoInClip--;
		if (burstSize != 0)
			ammoInBurst--;

		if (weaponManager != null)
			weaponManager.UpdateAmmo(-bulletsConsuption);

		if (localControl && playerController != null && playerController.enabled)
			playerController.VisualizeRecoil(recoilValues);

		if (!constantAnimation)
			PlayWeaponAnimation();
		
		if (shootByRPC)
			networkAgent.SendShootRPC(specialWeapon, weaponIndex, Quaternion.identity, Vector3.zero, -1); 

	}
	
	private void BulletStaticActivate(bool mode)
	{
		if (bulletStatic != null)
			bulletStatic.SetActive(mode);
	}

	public void ReplaceStaticBullet(GameObject _staticBulletPrefab)
	{
		Vector3 pos = Vector3.zero;
		Quaternion rot = Quaternion.identity;
		Transform parentT = null;

		if (bulletStatic != null)
		{
			pos = bulletStatic.transform.localPosition;
			rot = bulletStatic.transform.localRotation;
			parentT = bulletStatic.transform.parent;
			Destroy(bulletStatic);
		}

		// Spawned under the old object's parent, or with null if there was none; the stored Bullet
		// is refreshed here.
		bulletStatic = _staticBulletPrefab.Spawn(parentT);
		bulletStatic.transform.localPosition = pos;
		bulletStatic.transform.localRotation = rot;

		myStaticBullet = bulletStatic.GetComponent<Bullet>();

		bulletStatic.SetActive(false);
	}

	protected override void FindComponents()
	{
		base.FindComponents();

		if (bulletStatic != null)
		{
			myStaticBullet = bulletStatic.GetComponent<Bullet>();
		}
	}
}
