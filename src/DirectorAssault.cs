/*
 * Assault-mode director that places two bases at the scene objects BaseSpawnPos1 and BaseSpawnPos2
 * when started and ends the match when a base is destroyed. It listens for
 * CharacterStats.OnBaseDestroyed while enabled. On that event the master kills the losing team's
 * remaining non-player characters and sends game over with that team as loser. Its level rating is
 * 1 for a win and 0 for a loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DirectorAssault : Director
{
	public GameObject allyBasePrefab;
	public GameObject enemyBasePrefab;
	public GameObject allyBaseTeamPrefab;
	GameObject basePositionAlly;
	GameObject basePositionEnemy;
	GameObject spawnedObject;
	WaitForSeconds cooldownWait;
	NetworkAgent na;
	private List<SearchableCharacter> searchableCharacters = new List<SearchableCharacter>();

	public void OnEnable()
	{
		SubsribeEvents();
	}

	public override void DirectorStart()
	{
		base.DirectorStart();
		StartCoroutine(SpawnBaseCor());
	}

	public override void DirectorStop()
	{
		base.DirectorStop();
	}

	/// <summary>
	/// The ally base spawns after one second and the enemy base after a further half second; in
	/// TeamAssault both use the team prefab with player ids -1 and -2 on teams 0 and 1, otherwise
	/// the enemy uses id -777 on team -777.
	/// </summary>
	IEnumerator SpawnBaseCor()
	{
		yield return new WaitForSeconds(1);
		if (basePositionAlly != null)
		{
			if (PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.TeamAssault)
			{
				SpawnBase(allyBaseTeamPrefab, basePositionAlly.transform, -1, 0);
			}
			else
			{
				SpawnBase(allyBasePrefab, basePositionAlly.transform, -1, 0);
			}
		}
		yield return new WaitForSeconds(0.5f);
		if (basePositionEnemy != null)
		{
			if (PlayerSpawner.MyGameMode == PlayerSpawner.GameMode.TeamAssault)
			{
				SpawnBase(allyBaseTeamPrefab, basePositionEnemy.transform, -2, 1);
			}
			else
			{
				SpawnBase(enemyBasePrefab, basePositionEnemy.transform, -777, -777);
			}
		}
	}

	void SpawnBase(GameObject prefab, Transform positionTransform, int newPlayerId, int newTeamId)
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}

		// A base is skipped if a character with the same player id already carries a BaseSpawner,
		// so a new master restarting the director does not spawn a second one.
		searchableCharacters = CharacterStats.searhableCharacters;
		for (int i = 0; i < searchableCharacters.Count; i++)
		{
			if (searchableCharacters[i].scPlayerId == newPlayerId)
			{
				if (searchableCharacters[i].GetComponent<BaseSpawner>() != null)
				{
					return;
				}
			}
		}

		GameObject go = PhotonNetwork.InstantiateSceneObject(prefab.name, positionTransform.position, positionTransform.rotation, 0, null);
		NetworkAgent networkAgent = go.GetComponent<NetworkAgent>();
		networkAgent.SetCharacter(newPlayerId, newTeamId, 0);
	}

	void BaseDestroyedProcession(int destroyedBaseTeamId)
	{
		if(PhotonNetwork.isMasterClient)
			StartCoroutine(DestroyAllActorsCor(destroyedBaseTeamId));
		SendGameOverPRC(false, destroyedBaseTeamId);
	}

	public override void SetLevelRating(bool _win)
	{
		levelRating = _win ? 1 : 0;
		base.SetLevelRating(_win);
	}

	void SubsribeEvents()
	{
		CharacterStats.OnBaseDestroyed += BaseDestroyedProcession;
	}

	void UnsubscribeEvents()
	{
		CharacterStats.OnBaseDestroyed -= BaseDestroyedProcession;
	}

	protected override void FindElements()
	{
		base.FindElements();

		basePositionAlly = GameObject.Find("BaseSpawnPos1");
		basePositionEnemy = GameObject.Find("BaseSpawnPos2");
	}

	void OnDisable()
	{
		UnsubscribeEvents();
		StopAllCoroutines();
	}
}
