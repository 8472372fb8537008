/*
 * Runs waves of networked actors from a base, on the master client only. After a five-second delay
 * it starts a reinforcements loop and a game timer. Each reinforcements tick can launch a spawn
 * coroutine, which asks the subclass hooks for the wave budgets and then fills medic, boss and
 * regular slots in that order. Each phase stops when the per-type power budget, the per-type count
 * cap or the total cap would be exceeded. Prefabs come from per-tier arrays and spawn points
 * rotate round-robin. The master streams game time to the other clients, and for scene views a
 * master switch starts or stops the coroutines.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class BaseSpawner : Photon.PunBehaviour, IPunObservable
{
	//	publics:
	public float startHealth = 2000;
	/// <summary>
	/// Reinforcement interval at tier 1; SetBaseStats subtracts 2.5 seconds per tier above 1.
	/// </summary>
	public float startReinforcementsCooldownTime = 35;
	public bool increaseHealthWithPlayersCount;
	public bool regenerate;
	/// <summary>
	/// Pause in seconds between two spawns within one phase. FindElements caches it into
	/// cooldownWait, so changing it after Start has no effect.
	/// </summary>
	public float cooldownTime = 1;
	public ForceFieldNetworked forceField;
	/// <summary>
	/// Cycled round-robin by GetSpawnPos. It needs at least one entry before the first spawn.
	/// </summary>
	public Transform[] respawnPositions;

	[Space(10)]
	[SerializeField]
	protected int currentTier;
	protected float maxReinforcementsCooldownTime;

	[Space(10)]
	[SerializeField]
	protected int maxPowerOnSceneRegular;
	[SerializeField]
	protected int currentPowerOnSceneRegular;
	[SerializeField]
	protected int currentSpawnedPowerRegular;
	public int maxCountOnSceneRegular = 12;
	[SerializeField]
	protected int currentCountOnSceneRegular;

	[Space(10)]
	[SerializeField]
	protected int maxPowerOnSceneMedic;
	[SerializeField]
	protected int currentPowerOnSceneMedic;
	[SerializeField]
	protected int currentSpawnedPowerMedic;
	public int maxCountOnSceneMedic = 2;
	[SerializeField]
	protected int currentCountOnSceneMedic;

	[Space(10)]
	[SerializeField]
	protected int maxPowerOnSceneBoss;
	[SerializeField]
	protected int currentPowerOnSceneBoss;
	[SerializeField]
	protected int currentSpawnedPowerBoss;
	public int maxCountOnSceneBoss = 2;
	[SerializeField]
	protected int currentCountOnSceneBoss;

	[Space(10)]
	[SerializeField]
	protected int totalActorsOnScene;
	/// <summary>
	/// Compared with SearchableCharacter.CountSearchableCharacters for this playerId, so it caps
	/// all types together.
	/// </summary>
	public int maxCountOnSceneTotal = 17;

	protected int startPower = 10;
	protected int startTier = 1;

	/// <summary>
	/// Placeholder ids until Start copies the real ones from NetworkAgent; SpawnActor passes them
	/// on to every actor it spawns.
	/// </summary>
	protected int playerId = -999;
	protected int teamId = -999;

	/// <summary>
	/// Index into actorPrefabs. The regular phase advances it by one each wave, and
	/// UpdateActorsTier resets it to a random index when the tier changes.
	/// </summary>
	protected int currentActorInListNum;

	protected int spawnPosCount;
	protected int currentSpawnPosNum;

	public GameObject[] actorPrefabs;
	public GameObject actorPrefabMedic;

	public GameObject[] actorPrefabsTier1;
	public GameObject[] actorPrefabsTier2;
	public GameObject[] actorPrefabsTier3;
	public GameObject[] actorPrefabsTier4;
	public GameObject[] actorPrefabsTier5;

	/// <summary>
	/// Last tier loaded by UpdateActorsTier. FindElements resets it to 0 so the first tier check
	/// always reloads.
	/// </summary>
	protected int tierTemp;

	protected int actorPower;

	protected int myLevNum;

	protected NetworkAgent myNetworkAgent;
	protected CharacterStats characterStats;

	protected GameObject spawnedActor;

	/// <summary>
	/// Whole seconds since spawning began. BaseSpawnerEnemy reads it for its time thresholds, and
	/// it is synced to clients.
	/// </summary>
	protected int gameTime;

	protected WaitForSeconds reinforcementsWait;

	/// <summary>
	/// Three damage types added by FindElements. The boss and regular phases each draw one at
	/// random per wave, so every actor in a phase shares it.
	/// </summary>
	protected List<int> damageTypeList = new List<int>();

	protected WaitForSeconds startWait = new WaitForSeconds(5);
	protected WaitForSeconds cooldownWait;

	protected NetworkAgent na;
	protected Ai ai;

	protected MissionData missionData;

	/// <summary>
	/// x holds the count and y the summed power of the characters found.
	/// </summary>
	private Vector2 countAndPower;

	protected int playersCount;

	protected const string pathLevelsPVEStatsContainer = "LevelsPVEStatsCollection";

	protected int enemyDamageTypeId;

	protected Coroutine reinforcementsCor;
	protected Coroutine spawnCor;
	protected Coroutine timerCor;

	protected float health;

	protected float floatTime;

	protected float healthPersent;

	/// <summary>
	/// FindElements has to run first, because the ids below come from the NetworkAgent it caches.
	/// </summary>
	private void Start ()
	{
		FindElements ();

		playerId = myNetworkAgent.PlayerId;
		teamId = myNetworkAgent.TeamId;

		SetBaseMaterial ();

		if (PhotonNetwork.isMasterClient && isActiveAndEnabled) {
			StartCoroutine (StartActorsSpawn ());
		}
	}

	private IEnumerator StartActorsSpawn ()
	{
		yield return startWait;
		StartSpawner ();
	}

	private void StartSpawner ()
	{
		if (isActiveAndEnabled) {
			reinforcementsCor = StartCoroutine (ReinforcementsCor ());
			timerCor = StartCoroutine (GameTimer ());
		}
	}

	/// <summary>
	/// Only scene-view bases react. The new master resumes spawning and every other client stops
	/// its coroutines.
	/// </summary>
	public override void OnMasterClientSwitched (PhotonPlayer newMasterClient)
	{
		base.OnMasterClientSwitched (newMasterClient);

		if (!photonView.isSceneView) {
			return;
		}

		if (PhotonNetwork.isMasterClient) {
			StartSpawner ();
		} else {
			StopAllCoroutines ();
		}
	}

	private IEnumerator GameTimer ()
	{
		while (true) {
			// Accumulating deltaTime and truncating gives whole seconds, e.g. 59.9 accumulated
			// gives 59.
			floatTime += Time.deltaTime;
			gameTime = (int)(floatTime);
			yield return null;
		}
	}

	private IEnumerator ReinforcementsCor ()
	{
		// Re-reads the mission tier and resets the regular budget. In all three subclasses
		// GetWaveSettings replaces that budget before any spawn.
		MissionData missionData = MissionDataContainer.GetMissionData ();
		startTier = missionData.startEnemyTier;
		currentTier = startTier;

		startPower = startTier * 12;

		maxPowerOnSceneRegular = startPower;

		// Each tick may rescale health, then starts a spawn wave if allowed, then waits
		// reinforcementsWait. That field is re-read on every pass, so SetBaseStats changes take
		// effect on the next tick.
		while (true) {
			if (increaseHealthWithPlayersCount) {
				UpdateBaseHealth ();
			}
			if (CheckSpawnStartConditions ()) {
				spawnCor = StartCoroutine (SpawnCor ());
			}
			yield return reinforcementsWait;
		}
	}

	protected virtual IEnumerator SpawnCor ()
	{
		// Must run before the phases, because the subclass sets the budgets, caps and tier here.
		GetWaveSettings ();

		if (maxPowerOnSceneMedic > 0 && actorPrefabMedic != null) {
			actorPower = actorPrefabMedic.GetComponent<CharacterStats> ().power;
			currentSpawnedPowerMedic = 0;
			countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Medic);
			currentCountOnSceneMedic = (int)countAndPower.x;
			currentPowerOnSceneMedic = (int)countAndPower.y;
			totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false);

			// Example: with a medic budget of 12, medic power 5 and none on scene, 0+5 and 5+5 fit
			// but 10+5 does not, so two medics spawn.
			while ((currentPowerOnSceneMedic + actorPower <= maxPowerOnSceneMedic)
				   && (currentSpawnedPowerMedic + actorPower <= maxPowerOnSceneMedic)
			       && (currentCountOnSceneMedic < maxCountOnSceneMedic)
			       && (totalActorsOnScene < maxCountOnSceneTotal)) {
				// The counts are refreshed from the scene before each spawn, plus the actor about
				// to spawn, so losses during the cooldown free budget. The spawned-power total
				// still limits this wave alone.
				countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Medic);
				currentCountOnSceneMedic = (int)countAndPower.x + 1;
				currentPowerOnSceneMedic = (int)countAndPower.y + actorPower;
				currentSpawnedPowerMedic += actorPower;
				totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false) + 1;
				SpawnActor (actorPrefabMedic, GetSpawnPos (), 0);
				yield return cooldownWait;
			}
		}

		if (maxPowerOnSceneBoss > 0) {
			// Bosses always come from the tier 5 array, and one randomly chosen prefab is used for
			// the whole phase.
			actorPrefabs = GetActorsColletion (5);
			currentActorInListNum = Random.Range (0, actorPrefabs.Length);
			actorPower = actorPrefabs [currentActorInListNum].GetComponent<CharacterStats> ().power;
			currentSpawnedPowerBoss = 0;
			countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Boss);
			currentCountOnSceneBoss = (int)countAndPower.x;
			currentPowerOnSceneBoss = (int)countAndPower.y;
			totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false) - 1;
			enemyDamageTypeId = damageTypeList [Random.Range (0, damageTypeList.Count)];
			while ((currentPowerOnSceneBoss + actorPower <= maxPowerOnSceneBoss)
				   && (currentSpawnedPowerBoss + actorPower <= maxPowerOnSceneBoss)
				   && (currentCountOnSceneBoss < maxCountOnSceneBoss)
				   && (totalActorsOnScene < maxCountOnSceneTotal)) {
				// Checked before each spawn, so a subclass condition can end the wave part-way
				// through.
				if (!CheckSpawnStartConditions ()) {
					yield break;
				}
				countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Boss);
				currentCountOnSceneBoss = (int)countAndPower.x + 1;
				currentPowerOnSceneBoss = (int)countAndPower.y + actorPower;
				currentSpawnedPowerBoss += actorPower;
				totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false) + 1;
				SpawnActor (actorPrefabs [currentActorInListNum], GetSpawnPos (), enemyDamageTypeId);
				yield return cooldownWait;
			}
		}

		if (maxPowerOnSceneRegular > 0) {
			actorPrefabs = GetActorsColletion (currentTier);
			// Rotates the regular prefab between waves. Past the end it jumps to a random index,
			// e.g. with length 3, index 3 becomes 0, 1 or 2.
			currentActorInListNum++;
			if (currentActorInListNum > actorPrefabs.Length - 1) {
				currentActorInListNum = Random.Range (0, actorPrefabs.Length);
			}
			actorPower = actorPrefabs [currentActorInListNum].GetComponent<CharacterStats> ().power;
			currentSpawnedPowerRegular = 0;
			countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Default);
			currentCountOnSceneRegular = (int)countAndPower.x;
			currentPowerOnSceneRegular = (int)countAndPower.y;
			totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false);

			enemyDamageTypeId = damageTypeList [Random.Range (0, damageTypeList.Count)];
			while ((currentPowerOnSceneRegular + actorPower <= maxPowerOnSceneRegular)
				   && (currentSpawnedPowerRegular + actorPower <= maxPowerOnSceneRegular)
				   && (currentCountOnSceneRegular < maxCountOnSceneRegular)
				   && (totalActorsOnScene < maxCountOnSceneTotal)) {
				if (!CheckSpawnStartConditions ()) {
					yield break;
				}
				countAndPower = SearchableCharacter.GetCountAndPower (playerId, false, SearchableCharacter.SearchableCharacterType.Default);
				currentCountOnSceneRegular = (int)countAndPower.x + 1;
				currentPowerOnSceneRegular = (int)countAndPower.y + actorPower;
				currentSpawnedPowerRegular += actorPower;
				totalActorsOnScene = SearchableCharacter.CountSearchableCharacters (playerId, false) + 1;
				SpawnActor (actorPrefabs [currentActorInListNum], GetSpawnPos (), enemyDamageTypeId);
				yield return cooldownWait;
			}
		}
	}

	protected virtual bool CheckSpawnStartConditions ()
	{
		return true;
	}

	protected virtual void SetBaseMaterial ()
	{

	}

	protected virtual void GetWaveSettings ()
	{

	}

	/// <summary>
	/// Any tier outside 1–5 falls back to the tier 1 array.
	/// </summary>
	protected GameObject[] GetActorsColletion (int tier)
	{
		switch (tier) {
		case 1:
			return actorPrefabsTier1;
		case 2:
			return actorPrefabsTier2;
		case 3:
			return actorPrefabsTier3;
		case 4:
			return actorPrefabsTier4;
		case 5:
			return actorPrefabsTier5;
		default:
			return actorPrefabsTier1;
		}
	}

	protected Transform GetSpawnPos ()
	{
		// The counter is advanced before it is read, so with three positions the first spawn uses
		// index 1. With a single position it wraps straight back to 0.
		currentSpawnPosNum++;
		if (currentSpawnPosNum >= respawnPositions.Length) {
			currentSpawnPosNum = 0;
		}
		return respawnPositions [currentSpawnPosNum];
	}

	protected virtual void SpawnActor (GameObject _actorPrefab, Transform _spawnPosTransform, int _damageTypeId)
	{

	}

	protected virtual void UpdateBaseHealth ()
	{

	}

	/// <summary>
	/// Reloads the prefab array only when the tier has changed, and then starts from a random
	/// prefab in it.
	/// </summary>
	protected void UpdateActorsTier ()
	{
		if (currentTier != tierTemp) {
			tierTemp = currentTier;
			actorPrefabs = GetActorsColletion (currentTier);
			currentActorInListNum = Random.Range (0, actorPrefabs.Length);
		}
	}

	protected void SetBaseStats (int tier)
	{
		// Example: tier 3 gives 35 - 2.5 × 2 = 30 seconds between reinforcement ticks.
		maxReinforcementsCooldownTime = startReinforcementsCooldownTime - 2.5f * (tier - 1);
		reinforcementsWait = new WaitForSeconds (maxReinforcementsCooldownTime);
	}

	protected virtual void FindElements ()
	{
		myNetworkAgent = GetComponent<NetworkAgent> ();
		cooldownWait = new WaitForSeconds (cooldownTime);

		characterStats = GetComponent<CharacterStats> ();

		ai = GetComponent<Ai> ();

		tierTemp = 0;

		missionData = MissionDataContainer.GetMissionData ();
		startTier = missionData.startEnemyTier;
		currentTier = startTier;

		// Example: start tier 2 with 6 start enemies gives an initial regular budget of 12.
		startPower = startTier * missionData.startEnemyCount;

		maxPowerOnSceneRegular = startPower;

		damageTypeList.Add ((int)Bullet.DamageType.Ballistic);
		damageTypeList.Add ((int)Bullet.DamageType.Fire);
		damageTypeList.Add ((int)Bullet.DamageType.Frost);

		SetBaseStats (startTier);
	}

	private void OnDisable ()
	{
		// Start runs only once, so re-enabling the component does not restart spawning.
		StopAllCoroutines ();
	}

	public void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
			stream.SendNext (gameTime);
		} else {
			// Clients overwrite gameTime with the master's value, and floatTime with it, so a client
			// that becomes master counts on from there.
			gameTime = (int)stream.ReceiveNext ();
			floatTime = gameTime;
		}
	}
}
