/*
 * Spawns enemy waves that grow with player count, damage to the base and elapsed game time. Health
 * bands pick the tier and budgets first. Game-time thresholds past 240 and 360 seconds then
 * overwrite them, and the prefab array is reloaded last if the tier changed. Spawning is always
 * allowed, and base health is rescaled with the same formula as the allied spawner.
 */
using UnityEngine;


public class BaseSpawnerEnemy : BaseSpawner
{
	protected override void GetWaveSettings ()
	{
		health = characterStats.currentHealth / characterStats.maxHealth;

		tierTemp = currentTier;
		actorPrefabs = GetActorsColletion (currentTier);

		int medicPower = 0;

		if (actorPrefabMedic != null) {
			medicPower = actorPrefabMedic.GetComponent<CharacterStats> ().power;
		}

		playersCount = NetworkScoreManager.PlayersCount;

		maxCountOnSceneRegular = missionData.startEnemyCount + playersCount;
		// Example: 8 start enemies plus 5 players gives 13, which is capped to 12.
		maxCountOnSceneRegular = maxCountOnSceneRegular > 12 ? 12 : maxCountOnSceneRegular;

		if (health > 0.7f) {
			currentTier = startTier;

			// In this class the budget counts the tier per actor rather than prefab power, e.g. 10
			// actors at tier 2 give 20.
			maxPowerOnSceneRegular = maxCountOnSceneRegular * startTier;
			maxPowerOnSceneMedic = 0;
			maxPowerOnSceneBoss = 0;
			ai.WeaponChange (0);
		} else if (health > 0.35f) {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;

			maxPowerOnSceneRegular = maxCountOnSceneRegular * currentTier;
			maxPowerOnSceneMedic = 2 * medicPower;
			// Bosses join the mid-health band only with more than two players.
			if (NetworkScoreManager.PlayersCount > 2) {
				maxPowerOnSceneBoss = 15;
			} else {
				maxPowerOnSceneBoss = 0;
			}
			ai.WeaponChange (0);
		} else {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			// At 35% health or below, the regular budget is a fixed 8 × tier, and the boss budget
			// scales with the start tier.
			maxPowerOnSceneRegular = 8 * currentTier;
			maxPowerOnSceneMedic = 2 * medicPower;
			maxPowerOnSceneBoss = startTier * 15;
			ai.WeaponChange (1);
		}

		// These overrides come after the health bands, so past six minutes they apply whatever the
		// base's health. The 240 branch covers 241 to 360 seconds.
		if (gameTime > 360) {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			maxPowerOnSceneRegular = 8 * currentTier;
			maxPowerOnSceneMedic = 2 * medicPower;
			maxPowerOnSceneBoss = (startTier + 1) * 15;
		} else if (gameTime > 240) {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			maxPowerOnSceneRegular = 12 * currentTier;
			maxPowerOnSceneMedic = 2;
			if (NetworkScoreManager.PlayersCount > 2) {
				maxPowerOnSceneBoss = 15;
			} else {
				maxPowerOnSceneBoss = 0;
			}
		}

		// Runs after every tier change above, so actorPrefabs matches the final tier.
		UpdateActorsTier ();
	}

	protected override bool CheckSpawnStartConditions ()
	{
		return true;
	}

	protected override void SpawnActor (GameObject _actorPrefab, Transform _spawnPosTransform, int _damageTypeId)
	{
		if (!PhotonNetwork.isMasterClient) {
			return;
		}

		spawnedActor = PhotonNetwork.InstantiateSceneObject (_actorPrefab.name, _spawnPosTransform.position, _spawnPosTransform.rotation, 0, null);
		spawnedActor.GetComponent<NetworkAgent> ().SetCharacter (playerId, teamId, _damageTypeId);
	}

	protected override void UpdateBaseHealth ()
	{
		playersCount = NetworkScoreManager.PlayersCount;
		healthPersent = characterStats.currentHealth / characterStats.maxHealth;
		// Same formula as the allied base: the health ratio is kept while the maximum follows the
		// start tier and the player count.
		characterStats.maxHealth = startHealth + (startTier - 1) * 1500 + (playersCount - 1) * 500;
		characterStats.currentHealth = characterStats.maxHealth * healthPersent;
		if (forceField != null) {
			forceField.SetMaxHp (1 + (playersCount - 1 + (startTier - 1)) * 0.2f);
		}
	}
}
