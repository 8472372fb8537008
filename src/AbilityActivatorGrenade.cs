/*
 * Each Fire throws one networked grenade from the BarrelEnd child, stamps it with the owner's
 * player and team ids, and starts the cooldown. The prefab comes from the armory choice when none
 * is set.
 */
using UnityEngine;

public class AbilityActivatorGrenade : AbilityActivator
{
	public GameObject spawnPrefab;

	[Space(20f)]
	public bool setDroneProtector = true;

	public int maxActorsOnScene = 2;

	private GameObject spawnedActor;

	private Transform barrelEndTransform;

	public override void Fire()
	{
		base.Fire();
		if (this.cooldown)
		{
			return;
		}
		this.spawnedActor = this.networkAgent.ClientSpawn(this.spawnPrefab.name, this.setDroneProtector, this.barrelEndTransform.position, this.barrelEndTransform.rotation);
		this.spawnedActor.GetComponent<Bullet>().SetBullet(this.networkAgent.PlayerId, this.networkAgent.TeamId, 0f, 0f, -1);
		StartCoroutine(this.RegenCor(0f));
	}

	protected void SetBullet()
	{
		if (this.spawnPrefab == null)
		{
			int id = PlayerPrefs.GetInt(ArmoryManager.grenadePrefsKey, 0);
			this.spawnPrefab = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Grenade, id).prefab;
		}
	}

	protected override void FindComponents()
	{
		base.FindComponents();
		// The name must match exactly, and when several children match, the last one found is
		// used.
		foreach (Transform child in transform.GetComponentsInChildren<Transform>(true))
		{
			if (child.name == "BarrelEnd")
			{
				this.barrelEndTransform = child;
			}
		}
		this.SetBullet();
	}
}
