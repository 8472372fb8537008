/*
 * Ability that spawns networked actors, drones or vehicles, from a barrel point. It keeps at most
 * maxActorsOnScene of this player's actors of that type alive by killing the first-listed ones.
 * FindComponents resolves the barrel, the prefab and the type. Fire runs SpawnCor, which starts
 * the cooldown once spawning ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityActivatorDrone : AbilityActivator
{
	[Space(20f)]
	public SearchableCharacter.SearchableCharacterType searchableCharacterType;

	public bool setDroneProtector = true;

	public GameObject spawnPrefab;

	public int spawnCount = 1;

	public int maxActorsOnScene = 2;

	public Transform barrelEndTransform;

	private ItemUnlocksData.ItemType itemType;

	private GameObject spawnedActor;

	private List<SearchableCharacter> scTemp = new List<SearchableCharacter>();

	public override void Fire()
	{
		base.Fire();
		if (this.cooldown)
		{
			return;
		}
		StartCoroutine(this.SpawnCor());
	}

	/// <summary>
	/// Returns true whatever maxActorsOnScene holds. The cap is kept in SpawnCor by removing actors
	/// rather than by refusing to fire.
	/// </summary>
	public override bool CheckReadyToFire()
	{
		return this.maxActorsOnScene == 0 || true;
	}

	private IEnumerator SpawnCor()
	{
		int spawned = 0;
		this.scTemp = SearchableCharacter.GetSearchableCharacters(this.networkAgent.PlayerId, false, this.searchableCharacterType);
		int spawnedCount = this.scTemp.Count;
		// Kills enough existing actors, in list order, to leave room for the new ones; e.g. 2 on
		// scene, spawning 1, max 2, kills 1. There are never more to kill than are on scene.
		if (spawnedCount + this.spawnCount > this.maxActorsOnScene)
		{
			for (int i = 0; i < Mathf.Min(spawnedCount, spawnedCount + this.spawnCount - this.maxActorsOnScene); i++)
			{
				CharacterStats cs = this.scTemp[i].csCharacterStats;
				cs.TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, cs.transform.position, Vector3.zero, 10000f, 0f, -777);
			}
		}
		// Spawns one actor per frame and offsets each by its index along world z, so spawnCount 3
		// places them 0, 1 and 2 units apart. Each actor is tagged with this activator's
		// searchable type.
		while (spawned < this.spawnCount)
		{
			Vector3 spawnPos = new Vector3(this.barrelEndTransform.position.x, this.barrelEndTransform.position.y, this.barrelEndTransform.position.z + spawned);
			this.spawnedActor = this.networkAgent.ClientSpawn(this.spawnPrefab.name, this.setDroneProtector, spawnPos, this.barrelEndTransform.rotation);
			CharacterStats characterStats = this.spawnedActor.GetComponent<CharacterStats>();
			characterStats.searchableCharacterType = this.searchableCharacterType;
			characterStats.MySearchableCharacter.searchableCharacterType = this.searchableCharacterType;
			spawned++;
			yield return null;
		}
		if (spawned > 0)
		{
			StartCoroutine(this.RegenCor(0f));
		}
		yield break;
	}

	/// <summary>
	/// With no prefab set in the inspector, the armory choice picks one: drones read the support
	/// key and vehicles the vehicle key. The type is then read from the prefab's CharacterStats, so
	/// the prefab overrides the inspector value.
	/// </summary>
	protected void SetBullet()
	{
		if (this.spawnPrefab == null)
		{
			int id = 0;
			if (this.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Drone)
			{
				id = PlayerPrefs.GetInt(ArmoryManager.supportPrefsKey, 0);
				this.itemType = ItemUnlocksData.ItemType.Drone;
			}
			else if (this.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Vehicle)
			{
				id = PlayerPrefs.GetInt(ArmoryManager.vehiclePrefsKey, 0);
				this.itemType = ItemUnlocksData.ItemType.Vehicle;
			}
			this.spawnPrefab = ItemsStatsContainer.GetItemStats(this.itemType, id).prefab;
		}
		this.searchableCharacterType = this.spawnPrefab.GetComponent<CharacterStats>().searchableCharacterType;
	}

	protected override void FindComponents()
	{
		base.FindComponents();
		// Falls back to the first child, inactive ones included, whose name contains BarrelEnd in
		// any letter case. spawnCount is then raised to at least 1.
		if (this.barrelEndTransform == null)
		{
			Transform[] componentsInChildren = transform.GetComponentsInChildren<Transform>(true);
			foreach (Transform child in componentsInChildren)
			{
				if (child.name.IndexOf("BarrelEnd", StringComparison.OrdinalIgnoreCase) != -1)
				{
					this.barrelEndTransform = child;
					break;
				}
			}
		}
		this.SetBullet();
		if (this.spawnCount < 1)
		{
			this.spawnCount = 1;
		}
	}
}
