/*
 * A mortar weapon that spawns its shell directly at the aimed hit position, with the aimed
 * rotation, instead of at a barrel. Passing identity and zero reuses the last stored aim, and only
 * such local shots may get chaotic spread. A non-default rotation or position is treated as coming
 * from an RPC and is used exactly. When shootByRPC is set, the final rotation and position are
 * sent on with the shot.
 */
using UnityEngine;

public class ShooterMortarSimple : ShooterBullet
{ // It is degigned for slow bullets only
	[Space(10)]
	private Vector3 hitPositionAim;
	private Vector3 hitPositionFact;
	private Quaternion hitRotationAim;
	protected bool rpcShoot;

	public override void ActivateWeapon()
	{
		base.ActivateWeapon();
	}

	public override void Shoot(Quaternion rpcBulletDir, Vector3 rpcBulletPos, int targetId) 
	{
		if (myGameObject == null || !myGameObject.activeSelf)
		{
			return;
		}
		if (weaponManager != null && !weaponManager.CanShoot())
		{
			return;
		}
		bullet = null;
		// If either argument differs from its default, the shot counts as an RPC replay.
		if (rpcBulletDir != Quaternion.identity || rpcBulletPos != Vector3.zero)
		{
			rpcShoot = true;
		}
		else
		{
			rpcShoot = false;
		}
		hitRotationAim = (rpcBulletDir == Quaternion.identity ? hitRotationAim : rpcBulletDir);
		hitPositionAim = (rpcBulletPos == Vector3.zero ? hitPositionAim : rpcBulletPos);
		if (!rpcShoot && chaoticSpread)
        {
			// Spread scales x and z by a random percentage: with spreadX 10, an aim x of 50 lands
			// between 45 and 55. Height is kept.
			hitPositionFact = new Vector3(hitPositionAim.x * (1f + Random.Range(-spreadX, spreadX) / 100f), hitPositionAim.y, hitPositionAim.z * (1f + Random.Range(-spreadY, spreadY) / 100f));
		}
		else
        {
			hitPositionFact = hitPositionAim;
        }

		// The shell appears at the target point itself, taken from the pool.
		bullet = ObjectPoolExtensions.Spawn(bulletPrefab, hitPositionFact, hitRotationAim);
		bullet.GetComponent<Bullet>().SetBullet( networkAgent.PlayerIdAi, networkAgent.TeamIdAi, damage, distance, targetId);

	PlayShootEffect(true);

        if (clipSize != 0)
        {
        ammoInClip--;
        }
        if (burstSize != 0) 
		{
			ammoInBurst--;
		}

		if (weaponManager != null)
		{
			weaponManager.UpdateAmmo(-bulletsConsuption);
		}

		if (localControl && playerController != null && playerController.enabled)
        {
			playerController.VisualizeRecoil(recoilValues);
        }
		if (!constantAnimation)
		{
			PlayWeaponAnimation();
		}
		if (shootByRPC)
		{
			rpcRotation = hitRotationAim;
			rpcCoord = hitPositionFact;
			// The scattered position is sent, not the aim, so remote copies land where this shot
			// landed.
			networkAgent.SendShootRPC(specialWeapon, weaponIndex, rpcRotation, rpcCoord, targetId);
		}
	}

	protected override void DeactivateWeapon()
	{
        base.DeactivateWeapon();
        
		StopAllCoroutines();
	}
}
