/*
 * Ability built from the Shooter components beneath it, which it numbers and fires together.
 * DirectionalSingle abilities shoot once at the aim point of their AbilityAimingEffect. All other
 * types hold fire for fireTime. Remote copies replay shots by weapon index through ShootRemote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityActivatorShooter : AbilityActivator
{
	[Space(20f)]
	private List<Shooter> shooters = new List<Shooter>();

	private Shooter shooter;

	private TargetingSystemEffect tge;

	private int transformationAnimId;

	private Vector3 hitPosition;

	private Quaternion hitRotation;

	private float lifetime;

	public override void ShootRemote(int _weaponIndex, Quaternion _rot, Vector3 _pos)
	{
		for (int i = 0; i < this.shooters.Count; i++)
		{
			this.shooter = this.shooters[i];
			if (this.shooter.WeaponIndex == _weaponIndex)
			{
				this.shooter.Shoot(_rot, _pos, -1);
			}
		}
	}

	public override void StartAction()
	{
		base.StartAction();
		for (int i = 0; i < this.shooters.Count; i++)
		{
			this.shooters[i].ResetWeaponCooldown();
		}
	}

	public override void Fire()
	{
		base.Fire();
		if (this.cooldown)
		{
			return;
		}
		if (this.aimingType == AbilityActivator.AimingType.DirectionalSingle)
		{
			this.DirectionalSingleShoot();
		}
		else
		{
			StartCoroutine(this.FireCoroutine());
		}
		// The cooldown starts as soon as the ability fires, not after the burst, so it runs
		// alongside FireCoroutine.
		StartCoroutine(this.RegenCor(0f));
	}

	private void DirectionalSingleShoot()
	{
		Debug.Log("DirectionalSingleShoot");
		if (this.abilityAimingEffect != null)
		{
			this.hitPosition = this.abilityAimingEffect.HitPositionAim;
			this.hitRotation = this.abilityAimingEffect.HitRotationAim;
		}
		else
		{
			// With no aiming effect, the shot goes to the world origin with no rotation.
			this.hitPosition = Vector3.zero;
			this.hitRotation = Quaternion.identity;
		}
		for (int i = 0; i < this.shooters.Count; i++)
		{
			this.shooters[i].Shoot(this.hitRotation, this.hitPosition, -1);
		}
	}

	private IEnumerator FireCoroutine()
	{
		this.ShootersStartFire(true);
		this.lifetime = 0f;
		while (this.lifetime < this.fireTime)
		{
			this.lifetime += Time.deltaTime;
			yield return null;
		}
		this.ShootersStartFire(false);
		if (this.graphicsEffect != null)
		{
			this.graphicsEffect.SetActive(false);
		}
		yield break;
	}

	private void ShootersStartFire(bool fire)
	{
		for (int i = 0; i < this.shooters.Count; i++)
		{
			if (fire)
			{
				this.shooters[i].StartFire();
			}
			else
			{
				this.shooters[i].StopFire();
			}
		}
	}

	protected override void FindComponents()
	{
		base.FindComponents();
		this.shooters.Clear();
		this.audioEffect = GetComponent<AudioSource>();
		// Indexes follow child order, inactive children included. They must match on every copy
		// for ShootRemote to pick the right weapon.
		Shooter[] componentsInChildren = transform.GetComponentsInChildren<Shooter>(true);
		Shooter shooter = null;
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			shooter = componentsInChildren[i];
			this.shooters.Add(shooter);
			shooter.WeaponIndex = i;
			shooter.specialWeapon = true;
		}
	}
}
