/*
 * Fits weapon modifications onto a shooter on the same object: it picks an ammo type, spawns
 * barrel, laser-sight and targeting-system attachments at their mount transforms, sets the body
 * material, scales the shooter's stats by summed mod bonuses, and bakes body and attachments into
 * one mesh. SetShooter is the entry point. It looks up components once, then ApplyWeaponMods
 * resets the shooter, zeroes the bonus fields and calls the Apply methods in a fixed order before
 * applying bonuses and baking. The six bonus fields are shared state that each Apply method adds
 * to, so they are only meaningful after a full pass. Spawned attachments are kept in fields so the
 * next pass can deactivate them and Recycle them first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponCustomizer : MonoBehaviour
{
	[Space(20)]
	public GameObject targetingSystemStock;

	[Space(20)]
	public Transform barrelAttachmantPos;
	public Transform targetingSystemPos;
	public Transform laserSightPos;

	[Space(20)]
	public GameObject body;


	/// <summary>
	/// Any test id other than -1 replaces the matching argument on every ApplyWeaponMods call,
	/// whichever SetShooter overload was used.
	/// </summary>
	public int barrelAttachmentsIdTest = -1;
	public int laserSightIdTest = -1;
	public int targetingSystemIdTest = -1;
	public int materialIdTest = -1;
	public int bulletTypeIdTest = -1;

	/// <summary>
	/// ClearModel hides every object in these lists; they are separate from the instances spawned
	/// from the prefab lists.
	/// </summary>
	public List<WeaponMod> barrelAttachmentsMods = new List<WeaponMod>();
	/// <summary>
	/// Prefab lists are indexed by mod id; for barrel and laser sight, index 0 is never spawned.
	/// </summary>
	public List<GameObject> barrelAttachmentsModPrefabs = new List<GameObject>();

	public List<WeaponMod> laserSightMods = new List<WeaponMod>();
	public List<GameObject> laserSightModPrefabs = new List<GameObject>();

	public List<WeaponMod> targetingSystemMods = new List<WeaponMod>();
	public List<GameObject> targetingSystemModPrefabs = new List<GameObject>();

	public List<Material> customMaterials = new List<Material>();
	public List<AmmoTypeData> ammoTypeDataList = new List<AmmoTypeData>();


	WeaponMod tempWeaponMod;

	/// <summary>
	/// The currently spawned attachments, or null; BakeWeaponMesh merges whichever are set.
	/// </summary>
	GameObject barrelAttachment;
	GameObject laserSight;
	GameObject targetingSystem;

	WeaponDataModel weaponDataModel;
	/// <summary>
	/// Once set, this is only replaced by a matching entry, so the fall back to the first list
	/// entry happens only while nothing has been chosen yet.
	/// </summary>
	AmmoTypeData ammoTypeData;
	Bullet.DamageType damageType;


	Shooter shooter;
	CharacterCustomizer characterCustomizer;

	ShooterBullet shooterBullet;
	ShooterBeam shooterBeam;

	Renderer budyRenderer;
	Material myMaterial;
	/// <summary>
	/// Captured in FindComponents before any custom material is assigned, and used when a material
	/// id yields nothing.
	/// </summary>
	Material defaultMaterial;

	int weaponId;
	bool componentsFound;

	/// <summary>
	/// Cached once in FindComponents; while true, no mod adds bonuses and ApplyShooterBonuses
	/// leaves the shooter's stats alone.
	/// </summary>
	bool demoMode;
	bool meshBaked;
	/// <summary>
	/// The body's own mesh, kept while a combined mesh is shown, so the next bake can start from
	/// it.
	/// </summary>
	Mesh bodyMesh;

	public List<GameObject> meshesList = new List<GameObject>();
	private List<CombineInstance> combines = new List<CombineInstance>();

	ModStatsModel tempModStats;

	/// <summary>
	/// Fractions added up across mods; for example 0.1 from the ammo and 0.15 from a barrel give
	/// damageBonus 0.25.
	/// </summary>
	[SerializeField] float damageBonus;
	[SerializeField] float recoilBonus;
	[SerializeField] float fireRateBonus;
	[SerializeField] float overheatBonus;
	[SerializeField] float weightBonus;
	[SerializeField] float distanceBonus;

	public void SetShooter(int barrelAttachmentId, int laserSightId, int targetingSystemId, int bulletTypeId, int materialId)
	{
		if (!componentsFound)
		{
			FindComponents();
		}

		ApplyWeaponMods(barrelAttachmentId, laserSightId, targetingSystemId, bulletTypeId, materialId);
	}

	/// <summary>
	/// Reads the saved mod ids for the shooter's weapon; the fields ba, ls, ts, aa and mt are
	/// passed as barrel, laser sight, targeting system, ammo and material ids.
	/// </summary>
	public void SetShooter()
	{
		if (!componentsFound)
		{
			FindComponents();
		}

		weaponDataModel = ItemUnlocksData.GetWeaponData(shooter.weaponId);
		ApplyWeaponMods(weaponDataModel.ba, weaponDataModel.ls, weaponDataModel.ts, weaponDataModel.aa, weaponDataModel.mt);
	}

	void ApplyWeaponMods(int barrelAttachmentId, int laserSightId, int targetingSystemId, int bulletTypeId, int materialId)
	{
		if (shooter == null)
		{
			return;
		}

		// The shooter is reset first, and ApplyShooterBonuses later overwrites its stats from the
		// base item stats and the bonuses summed anew here.
		shooter.InitializeShooter();
		// Hides the scene objects held in the three mod lists.
		ClearModel();
		// Must be zeroed here because every Apply call only adds to these fields.
		damageBonus = recoilBonus = fireRateBonus = overheatBonus = weightBonus = distanceBonus = 0f;

		if (barrelAttachmentsIdTest != -1)
		{
			barrelAttachmentId = barrelAttachmentsIdTest;
		}

		if (laserSightIdTest != -1)
		{
			laserSightId = laserSightIdTest;
		}

		if (targetingSystemIdTest != -1)
		{
			targetingSystemId = targetingSystemIdTest;
		}

		if (materialIdTest != -1)
		{
			materialId = materialIdTest;
		}

		if (bulletTypeIdTest != -1)
		{
			bulletTypeId = bulletTypeIdTest;
		}

		// Ammo goes first because it may replace the muzzle flash; an attachment's Activate can
		// then replace it again, so an attachment's flash wins over the ammo's.
		ApplyBulletType(bulletTypeId, true);
		ApplyBarrelAttachment(barrelAttachmentId, true);
		ApplyLaserSight(laserSightId, true);
		ApplyTargetingSystem(targetingSystemId, true);

		// Bonuses are applied only after every mod has added its share, and baking comes after all
		// attachments are spawned.
		ApplyMaterial(materialId);
		ApplyShooterBonuses();

		BakeWeaponMesh();

		// Called last so the shooter picks up the stats written above.
		shooter.ReinitializeStats();
	}

	public void ApplyBulletType(int modId, bool _applyBonusStats)
	{
		// Components are fetched here as well, so this method can be called without FindComponents
		// having run.
		if (shooter == null)
		{
			shooter = GetComponent<Shooter>();
		}

		if (shooterBullet == null)
		{
			shooterBullet = GetComponent<ShooterBullet>();
		}

		if (shooterBeam == null)
		{
			shooterBeam = GetComponent<ShooterBeam>();
		}


		// Ids 0 to 4 map to damage types; any other id falls back to Ballistic, though the bonus
		// lookup below still uses the raw id (for example, id 7 gives Ballistic visuals with id
		// 7's stats).
		if (modId == 0)
		{
			damageType = Bullet.DamageType.Ballistic;
		}
		else if (modId == 1)
		{
			damageType = Bullet.DamageType.Fire;
		}
		else if (modId == 2)
		{
			damageType = Bullet.DamageType.Frost;
		}
		else if (modId == 3)
		{
			damageType = Bullet.DamageType.ArmorPiercing;
		}
		else if (modId == 4)
		{
			damageType = Bullet.DamageType.Explosive;
		}
		else
		{
			damageType = Bullet.DamageType.Ballistic;
		}

		// Takes the first entry whose damage type matches.
		for (int i = 0; i < ammoTypeDataList.Count; i++)
		{
			if (ammoTypeDataList[i].damageType == damageType)
			{
				ammoTypeData = ammoTypeDataList[i];
				break;
			}
		}

		if (ammoTypeData == null && ammoTypeDataList.Count > 0)
		{
			ammoTypeData = ammoTypeDataList[0];
		}

		if (ammoTypeData != null)
		{
			// A bullet shooter takes the bullet prefab and muzzle flash. Otherwise a beam shooter
			// only swaps its static bullet.
			if (shooterBullet != null)
			{
				shooterBullet.SetBulletPrefab(ammoTypeData.bulletPrefab);

				if (ammoTypeData.muzllzeFlashPrefab != null)
				{
					shooter.ReplaceShootParticles(ammoTypeData.muzllzeFlashPrefab);
				}

				// ShootParticles is read after any replacement, so the modifier adjusts the flash
				// that is now in use.
				ParticleSystemModifier particleSystemModifier = shooter.ShootParticles.GetComponent<ParticleSystemModifier>();

				if (particleSystemModifier != null)
				{
					particleSystemModifier.ApplyProperties(ammoTypeData.damageType, ammoTypeData.muzzleFlashScale);
				}
			}
			else if (shooterBeam != null)
			{
				shooterBeam.ReplaceStaticBullet(ammoTypeData.bulletPrefab);
			}
		}

		// Id 0 is the base ammo and adds no bonus.
		if (modId > 0 && !demoMode && _applyBonusStats)
		{
			tempModStats = ItemsStatsContainer.GetModsStats(ItemUnlocksData.ModType.WeaponAmmoType, modId);
			damageBonus += tempModStats.damageBonus;
			recoilBonus += tempModStats.recoilBonus;
			fireRateBonus += tempModStats.fireRateBonus;
			overheatBonus += tempModStats.overheatBonus;
			weightBonus += tempModStats.weightBonus;
			distanceBonus += tempModStats.distanceBonus;

		}
	}

	public void ApplyBarrelAttachment(int modId, bool _applyBonusStats)
	{
		// The old attachment is removed before the id is checked, so an id of 0 or one past the
		// list leaves the barrel empty.
		if (barrelAttachment != null)
		{
			barrelAttachment.GetComponent<WeaponMod>().Deactivate();
			barrelAttachment.Recycle();
			barrelAttachment = null;
		}

		// Valid ids run from 1 to Count-1; with four prefabs, id 3 spawns and id 4 returns with
		// nothing attached.
		if (modId >= barrelAttachmentsModPrefabs.Count)
		{
			return;
		}

		if (modId < 1)
		{
			return;
		}

		if (barrelAttachmantPos == null)
		{
			return;
		}

		barrelAttachment = barrelAttachmentsModPrefabs[modId].Spawn(barrelAttachmantPos);
		barrelAttachment.SetActive(true);
		barrelAttachment.GetComponent<WeaponMod>().Activate(shooter);

		if (modId > 0 && !demoMode && _applyBonusStats)
		{
			tempModStats = ItemsStatsContainer.GetModsStats(ItemUnlocksData.ModType.WeaponBarrelAttachment, modId);
			damageBonus += tempModStats.damageBonus;
			recoilBonus += tempModStats.recoilBonus;
			fireRateBonus += tempModStats.fireRateBonus;
			overheatBonus += tempModStats.overheatBonus;
			weightBonus += tempModStats.weightBonus;
			distanceBonus += tempModStats.distanceBonus;
		}
	}

	/// <summary>
	/// Works like ApplyBarrelAttachment, with the laser-sight prefabs and mount.
	/// </summary>
	public void ApplyLaserSight(int modId, bool _applyBonusStats)
	{
		if (laserSight != null)
		{
			laserSight.GetComponent<WeaponMod>().Deactivate();
			laserSight.Recycle();
			laserSight = null;
		}

		if (modId >= laserSightModPrefabs.Count)
		{
			return;
		}

		if (modId < 1)
		{
			return;
		}

		if (laserSightPos == null)
		{
			return;
		}

		laserSight = laserSightModPrefabs[modId].Spawn(laserSightPos);
		laserSight.SetActive(true);
		laserSight.GetComponent<WeaponMod>().Activate(shooter);

		if (modId > 0 && !demoMode && _applyBonusStats)
		{
			tempModStats = ItemsStatsContainer.GetModsStats(ItemUnlocksData.ModType.WeaponLaserSight, modId);
			damageBonus += tempModStats.damageBonus;
			recoilBonus += tempModStats.recoilBonus;
			fireRateBonus += tempModStats.fireRateBonus;
			overheatBonus += tempModStats.overheatBonus;
			weightBonus += tempModStats.weightBonus;
			distanceBonus += tempModStats.distanceBonus;
		}
	}

	public void ApplyTargetingSystem(int modId, bool _applyBonusStats)
	{
		if (targetingSystem != null)
		{
			targetingSystem.GetComponent<WeaponMod>().Deactivate();

			// The stock sight belongs to the weapon and is only hidden; spawned sights are
			// recycled.
			if (targetingSystem == targetingSystemStock)
			{
				targetingSystem.SetActive(false);
			}
			else
			{
				targetingSystem.Recycle();
			}
			targetingSystem = null;
		}

		if (modId >= targetingSystemModPrefabs.Count)
		{
			return;
		}

		// This check runs before the stock case, so id 0 needs a non-null entry at index 0 even
		// when a stock sight exists.
		if (targetingSystemModPrefabs[modId] == null)
		{
			return;
		}

		if (targetingSystemPos == null)
		{
			return;
		}

		// Id 0 shows the stock sight when one is assigned; otherwise the prefab at that index is
		// spawned, index 0 included.
		if (modId == 0 && targetingSystemStock != null)
		{
			targetingSystem = targetingSystemStock;
		}
		else
		{
			targetingSystem = targetingSystemModPrefabs[modId].Spawn(targetingSystemPos);
		}

		targetingSystem.SetActive(true);
		targetingSystem.GetComponent<WeaponMod>().Activate(shooter);

		if (modId > 0 && !demoMode && _applyBonusStats)
		{
			tempModStats = ItemsStatsContainer.GetModsStats(ItemUnlocksData.ModType.WeaponTargetingSystem, modId);
			damageBonus += tempModStats.damageBonus;
			recoilBonus += tempModStats.recoilBonus;
			fireRateBonus += tempModStats.fireRateBonus;
			overheatBonus += tempModStats.overheatBonus;
			weightBonus += tempModStats.weightBonus;
			distanceBonus += tempModStats.distanceBonus;
		}
	}

	public void ApplyMaterial(int modId)
	{
		// A non-empty local list takes priority, and an id past its end yields the default
		// material. Only an empty list makes the lookup go to the stats container.
		if (customMaterials.Count > 0)
		{
			if (modId >= customMaterials.Count)
			{
				myMaterial = null;
			}
			else
			{
				myMaterial = customMaterials[modId];
			}
		}
		else
		{
			myMaterial = ItemsStatsContainer.GetModsStats(ItemUnlocksData.ModType.WeaponMaterial, modId).material;
		}

		if (myMaterial == null)
		{
			myMaterial = defaultMaterial;
		}

		budyRenderer.material = myMaterial;
	}

	void ClearModel()
	{
		for (int i = 0; i < barrelAttachmentsMods.Count; i++)
		{
			tempWeaponMod = barrelAttachmentsMods[i];

			if (tempWeaponMod != null)
			{
				tempWeaponMod.gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < laserSightMods.Count; i++)
		{
			tempWeaponMod = laserSightMods[i];

			if (tempWeaponMod != null)
			{
				tempWeaponMod.gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < targetingSystemMods.Count; i++)
		{
			tempWeaponMod = targetingSystemMods[i];

			if (tempWeaponMod != null)
			{
				tempWeaponMod.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each stat is recomputed from the weapon's base item stats, so repeated passes do not
	/// compound. For example, base damage 40 with damageBonus 0.25 gives 50, while recoil uses (1 -
	/// bonus), so a positive recoilBonus lowers recoil.
	/// </summary>
	void ApplyShooterBonuses()
	{
		if (demoMode)
		{
			return;
		}

		ItemStatsModel itemStats = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, weaponId);

		shooter.damage = itemStats.damage * (1f + damageBonus);
		shooter.fireRate = itemStats.fireRate * (1f + fireRateBonus);
		shooter.shootHeat = itemStats.heat * (1f + overheatBonus);
		shooter.recoilValues = itemStats.recoil * (1f - recoilBonus);
		shooter.distance = itemStats.distance * (1f + distanceBonus);
	}

	/// <summary>
	/// A later bake, after the mods changed, starts again from the body's own mesh.
	/// </summary>
	void BakeWeaponMesh()
	{
		if (ObjectFinder.GetDemoMode())
		{
			return;
		}

		// Restores the original mesh so the new combine does not include geometry from the last
		// bake.
		if (meshBaked)
		{
			body.GetComponent<MeshFilter>().sharedMesh = bodyMesh;
			meshBaked = false;
		}
		meshesList.Clear();
		combines.Clear();

		meshesList.Add(body);

		if (barrelAttachment != null)
		{
			meshesList.Add(barrelAttachment);
		}

		if (laserSight != null)
		{
			meshesList.Add(laserSight);
		}

		if (targetingSystem != null)
		{
			meshesList.Add(targetingSystem);
		}

		// With only the body present, there is nothing to merge and the original mesh stays.
		if (meshesList.Count == 1)
		{
			return;
		}

		if (ObjectFinder.GetDemoMode())
		{
			return;
		}

		// Every part is expressed in the body's local space; for the body itself, the product
		// below is the identity.
		Matrix4x4 bodyWorldToLocal = meshesList[0].transform.worldToLocalMatrix;

		for (int i = 0; i < meshesList.Count; i++)
		{
			MeshFilter meshFilter = meshesList[i].GetComponent<MeshFilter>();

			// A part without a MeshFilter stops the bake before the body mesh changes, and
			// meshBaked stays false.
			if (meshFilter == null)
			{
				Debug.LogError(meshesList[i] + "no meshfilter");
				return;
			}

			CombineInstance combine = new CombineInstance();
			combine.mesh = meshFilter.sharedMesh;
			combine.transform = bodyWorldToLocal * meshFilter.transform.localToWorldMatrix;
			combines.Add(combine);

			if (i > 0)
			{
				// The attachments' geometry is now drawn by the body, so their own renderers are
				// switched off.
				meshFilter.GetComponent<MeshRenderer>().enabled = false;
			}
		}

		MeshFilter meshFilterMain = meshesList[0].GetComponent<MeshFilter>();
		// A fresh Mesh is assigned so that the shared mesh asset is not overwritten by
		// CombineMeshes; the asset is kept for the next bake.
		bodyMesh = meshFilterMain.sharedMesh;
		meshFilterMain.sharedMesh = null;
		meshFilterMain.sharedMesh = new Mesh();
		// With both flags true, submeshes are merged into one and the per-part transforms are
		// applied, so the whole weapon renders with the body's material.
		meshFilterMain.sharedMesh.CombineMeshes(combines.ToArray(), true, true);

		meshBaked = true;
	}

	/// <summary>
	/// Must run before ApplyMaterial and ApplyShooterBonuses, which rely on budyRenderer and
	/// weaponId. It needs body and a Shooter on this object.
	/// </summary>
	void FindComponents()
	{
		shooter = GetComponent<Shooter>();
		shooterBullet = GetComponent<ShooterBullet>();
		shooterBeam = GetComponent<ShooterBeam>();

		budyRenderer = body.GetComponent<Renderer>();

		characterCustomizer = shooter.WeaponManager.GetComponent<CharacterCustomizer>();
		defaultMaterial = budyRenderer.material;
		demoMode = ObjectFinder.GetDemoMode();
		weaponId = shooter.weaponId;

		if (characterCustomizer != null)
		{
			// Registers the body renderer with the character customizer on the weapon manager,
			// when one is present.
			characterCustomizer.AddRenderersToCollection(false, budyRenderer);
		}

		componentsFound = true;
	}
}

/// <summary>
/// Serializable so it can be filled in the inspector, with one entry per damage type;
/// muzzleFlashScale is passed to the flash's ParticleSystemModifier.
/// </summary>
[System.Serializable]
public class AmmoTypeData
{
	public Bullet.DamageType damageType;
	public GameObject bulletPrefab;
	public GameObject muzllzeFlash;
	public GameObject muzllzeFlashPrefab;
	public float muzzleFlashScale = 1f;

	public AmmoTypeData(Bullet.DamageType _damageType, GameObject _bulletPrefab, GameObject _muzllzeFlash, GameObject _muzzleFlashpPrefab, float _muzzleFlashScale)
	{
		damageType = _damageType;
		bulletPrefab = _bulletPrefab;
		muzllzeFlash = _muzllzeFlash;
		muzllzeFlashPrefab = _muzzleFlashpPrefab;
		muzzleFlashScale = _muzzleFlashScale;
	}
}
