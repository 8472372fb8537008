/*
 * Spawns allied helpers so that the allied side reaches four members: the regular cap is 4 minus
 * the score counters found for team 0. Base health falls into one of three bands, and the band
 * sets the tier, the medic and boss budgets and the AI weapon. Spawning is refused once more than
 * three players are counted. Base health scales with player count and start tier but keeps its
 * percentage.
 */
using UnityEngine;


public class BaseSpawnerAlly : BaseSpawner
{
	protected override void GetWaveSettings ()
	{
		health = characterStats.currentHealth / characterStats.maxHealth;

		tierTemp = currentTier;
		actorPrefabs = GetActorsColletion (currentTier);

		int regularPower;

		int medicPower = 0;

		if (actorPrefabMedic != null) {
			medicPower = actorPrefabMedic.GetComponent<CharacterStats> ().power;
		}

		maxCountOnSceneRegular = GetActorsCount ();

		// Above 70% health the base uses its start tier and spawns regulars only. Above 35% it
		// moves one tier up (at most 4) with one medic's power. Below that it adds a boss budget
		// of 15 and switches to weapon 1.
		if (health > 0.7f) {
			currentTier = startTier;

			regularPower = actorPrefabs [0].GetComponent<CharacterStats> ().power;
			// Budget is count times the power of the first prefab, e.g. 3 actors of power 4 give
			// 12.
			maxPowerOnSceneRegular = maxCountOnSceneRegular * regularPower;
			maxPowerOnSceneMedic = 0;
			maxPowerOnSceneBoss = 0;
			ai.WeaponChange (0);
		} else if (health > 0.35f) {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			UpdateActorsTier ();

			regularPower = actorPrefabs [0].GetComponent<CharacterStats> ().power;
			maxPowerOnSceneRegular = maxCountOnSceneRegular * regularPower;
			maxPowerOnSceneMedic = medicPower;
			maxPowerOnSceneBoss = 0;
			ai.WeaponChange (0);
		} else {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			UpdateActorsTier ();

			regularPower = actorPrefabs [0].GetComponent<CharacterStats> ().power;
			maxPowerOnSceneRegular = maxCountOnSceneRegular * regularPower;
			maxPowerOnSceneMedic = 2 * medicPower;
			maxPowerOnSceneBoss = 15;
			ai.WeaponChange (1);
		}
	}

	private int GetActorsCount ()
	{
		int count = NetworkScoreCounter.CountScoreCounters (0);
		// Example: one counter gives 3 actors. Four or more counters give 0 or less, which leaves
		// the regular phase empty.
		return 4 - count;
	}

	protected override bool CheckSpawnStartConditions ()
	{
		if (NetworkScoreManager.PlayersCount > 3) {
			return false;
		}
		return true;
	}

	protected override void SpawnActor (GameObject _actorPrefab, Transform _spawnPosTransform, int _damageTypeId)
	{
		if (!PhotonNetwork.isMasterClient) {
			return;
		}

		// Spawned as a scene object, then tagged with this base's player and team ids and the
		// wave's damage type.
		spawnedActor = PhotonNetwork.InstantiateSceneObject (_actorPrefab.name, _spawnPosTransform.position, _spawnPosTransform.rotation, 0, null);
		spawnedActor.GetComponent<NetworkAgent> ().SetCharacter (playerId, teamId, _damageTypeId);
	}

	protected override void UpdateBaseHealth ()
	{
		playersCount = NetworkScoreManager.PlayersCount;
		healthPersent = characterStats.currentHealth / characterStats.maxHealth;
		// Example: startHealth 2000, start tier 2 and 3 players give 2000 + 1500 + 1000 = 4500. A
		// base at 50% stays at 50%, i.e. 2250.
		characterStats.maxHealth = startHealth + (startTier - 1) * 1500 + (playersCount - 1) * 500;
		characterStats.currentHealth = characterStats.maxHealth * healthPersent;
		if (forceField != null) {
			// Same example: the force field gets 1 + (2 + 1) × 0.2 = 1.6.
			forceField.SetMaxHp (1 + (playersCount - 1 + (startTier - 1)) * 0.2f);
		}
	}
}
