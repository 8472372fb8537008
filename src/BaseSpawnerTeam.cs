/*
 * Spawns helper actors for one of two teams to even out player numbers. Each wave forces tier 3
 * and the tier-1 reinforcement interval. The regular cap comes from the score counters of teams 0
 * and 1. A medic budget is added only at 25% base health or below. The base and every actor it
 * spawns take the team's material, and base health is never rescaled.
 */
using UnityEngine;


public class BaseSpawnerTeam : BaseSpawner
{
	[SerializeField]
	private int myMaterialIndex;

	private NetworkAgent networkAgent;

	private int playerCountRed;
	private int playerCountBlue;

	private CharacterCustomizer spawnedCharacterCustomizer;

	protected override void GetWaveSettings ()
	{
		health = characterStats.currentHealth / characterStats.maxHealth;

		// Tier 3 is forced every wave, overriding the mission data. SetBaseStats(1) sets the next
		// interval to startReinforcementsCooldownTime.
		startTier = 3;
		currentTier = startTier;
		SetBaseStats (1);

		tierTemp = currentTier;
		actorPrefabs = GetActorsColletion (currentTier);

		int regularPower;

		// Unlike the other subclasses there is no null check, so actorPrefabMedic must be
		// assigned.
		int medicPower = actorPrefabMedic.GetComponent<CharacterStats> ().power;

		maxCountOnSceneRegular = GetActorsCount ();

		if (health > 0.25f) {
			currentTier = startTier;

			UpdateActorsTier ();

			regularPower = actorPrefabs [0].GetComponent<CharacterStats> ().power;
			maxPowerOnSceneRegular = maxCountOnSceneRegular * regularPower;
			maxPowerOnSceneMedic = 0;
			maxPowerOnSceneBoss = 0;
			ai.WeaponChange (0);
		} else {
			currentTier = startTier + 1;
			currentTier = currentTier > 4 ? 4 : currentTier;
			UpdateActorsTier ();

			regularPower = actorPrefabs [0].GetComponent<CharacterStats> ().power;
			maxPowerOnSceneRegular = maxCountOnSceneRegular * regularPower;
			maxPowerOnSceneMedic = medicPower;
			maxPowerOnSceneBoss = 0;

			ai.WeaponChange (0);
		}
	}

	private int GetActorsCount ()
	{
		playerCountRed = NetworkScoreCounter.CountScoreCounters (0);
		playerCountBlue = NetworkScoreCounter.CountScoreCounters (1);

		int teamCount = teamId == 0 ? playerCountRed : playerCountBlue;
		int enemyCount = teamId == 0 ? playerCountBlue : playerCountRed;

		// Positive when this team has fewer players than the other.
		int diff = enemyCount - teamCount;

		int totalPlayersCount = teamCount + enemyCount;

		int actorsCount;

		// Example: team 2 against 3 gives a total of 5 and a diff of 1, so 2 actors. Alone on a
		// team, a player gets 1 actor, or 3 when the only player is on the other team. Seven or
		// more players get none.
		if (totalPlayersCount == 1) {
			actorsCount = diff > 0 ? 3 : 1;
		} else if (totalPlayersCount < 5) {
			if (diff == 0) {
				actorsCount = 2;
			} else {
				actorsCount = diff > 0 ? 2 : 0;
			}
		} else if (totalPlayersCount < 7) {
			actorsCount = diff > 0 ? 2 : 0;
		} else {
			actorsCount = 0;
		}

		return actorsCount;
	}

	protected override void SetBaseMaterial ()
	{
		// Start calls this after teamId is set, so the base gets its team's material.
		base.SetBaseMaterial ();

		spawnedCharacterCustomizer = GetComponent<CharacterCustomizer> ();

		if (spawnedCharacterCustomizer != null) {
			spawnedCharacterCustomizer.SetCharacterMaterial (teamId);
		}
	}

	protected override void SpawnActor (GameObject _actorPrefab, Transform _spawnPosTransform, int _damageTypeId)
	{
		if (!PhotonNetwork.isMasterClient) {
			return;
		}

		spawnedActor = PhotonNetwork.InstantiateSceneObject (_actorPrefab.name, _spawnPosTransform.position, _spawnPosTransform.rotation, 0, null);
		networkAgent = spawnedActor.GetComponent<NetworkAgent> ();
		networkAgent.SetCharacter (playerId, teamId, _damageTypeId);
		spawnedCharacterCustomizer = networkAgent.GetComponent<CharacterCustomizer> ();

		// Spawned actors get the same team material as the base.
		if (spawnedCharacterCustomizer != null) {
			spawnedCharacterCustomizer.SetCharacterMaterial (teamId);
		}
	}

	/// <summary>
	/// Left empty, so base health stays fixed even when increaseHealthWithPlayersCount is set.
	/// </summary>
	protected override void UpdateBaseHealth ()
	{
	}

	protected override void FindElements ()
	{
		base.FindElements ();
	}
}
