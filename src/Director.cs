/*
 * Base class for a Photon-networked match controller driven by the master client. The master
 * starts subclass logic through DirectorStart and broadcasts wave changes and game over as RPCs,
 * which every client handles to update music, notifications and the game manager. After game over
 * the master runs a restart countdown; its remaining seconds and the game-over flag reach other
 * clients through OnPhotonSerializeView. When the master changes, the new master resumes the
 * countdown or restarts the director, and the old one stops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Director : Photon.PunBehaviour, IPunObservable
{
	[SerializeField] protected MissionData missionData;
	[SerializeField] protected int waveNum;
	[SerializeField] protected int maxWaveNum;
	[SerializeField] protected bool bossWave;
	[SerializeField] protected bool gameOver;
	[SerializeField] protected int maxGameScore;
	[SerializeField] protected int teamRedScore;
	[SerializeField] protected int teamBlueScore;
	[SerializeField] protected int levelRating;
	[SerializeField] protected bool localControl;
	Coroutine restartTimerCoroutine;

	protected NetworkAgent networkAgent;
	protected GameObject spawnedEnemy;
	public int restartCooldown = 10;
	/// <summary>
	/// While this still holds 100, RestartTimerStart uses restartCooldown; any other value, such as
	/// 4 streamed from the previous master, is resumed as the remaining seconds.
	/// </summary>
	[SerializeField] protected int timeUntillRestart = 100;

	protected List<int> damageTypeList = new List<int>();
	protected int waveDamageTypeId;

	/// <summary>
	/// Last wave number received through DisplayNewWaweRPC; SendNewWaveRPC uses it to drop a repeat
	/// broadcast of the same wave.
	/// </summary>
	int lastRecievedWaveNum;

	public int TeamRedScore
	{
		get
		{
			return teamRedScore;
		}
	}

	public int TeamBlueScore
	{
		get
		{
			return teamBlueScore;
		}
	}

	public bool GameOver
	{
		get
		{
			return gameOver;
		}
	}

	void Awake()
	{
		FindElements();
	}

	void Start()
	{
		if (PhotonNetwork.isMasterClient)
		{
			DirectorStart();
			localControl = true;
		}
	}

	public virtual int GetMaxScore()
	{
		return 0;
	}

	public virtual void DirectorStart()
	{

	}

	public virtual void DirectorStop()
	{

	}

	public virtual void UpdateLeaderStats(int leaderTeamId, int leaderTeamScore)
	{
	}

	public virtual void UpdateTeamScore(int teamId, int score)
	{
	}

	public virtual int GetTeamScore(int teamId)
	{
		return 0;
	}

	public virtual int GetMaxGameTime()
	{
		return 0;
	}

	public void SendNewWaveRPC(int newWaveNum, int newMaxWaveNum, bool bossWave)
	{
		if (PhotonNetwork.isMasterClient)
		{
			if (newWaveNum == lastRecievedWaveNum)
			{
				return;
			}

			photonView.RPC("DisplayNewWaweRPC", PhotonTargets.AllViaServer, newWaveNum, newMaxWaveNum, bossWave);
			// Rooms stop being listed once the wave passes 5, matching NewPlayersCanSpawn, which
			// refuses spawns past wave 5.
			PhotonNetwork.room.IsVisible = newWaveNum > 5 ? false : true;
		}
	}

	[PunRPC]
	public void DisplayNewWaweRPC(int _waveNum, int _maxWaveNum, bool _bossWave)
	{
		lastRecievedWaveNum = _waveNum;

		// The master already holds these values, so only other clients copy them; the text below
		// then reads the local fields.
		if (!PhotonNetwork.isMasterClient)
		{
			waveNum = _waveNum;
			maxWaveNum = _maxWaveNum;
			bossWave = _bossWave;
		}

		string waveText = null;
		// A max of 0, or a wave past the max, shows only the number: wave 7 of 5 shows 7, while
		// wave 3 of 5 shows 3/5.
		if (maxWaveNum == 0 || maxWaveNum < waveNum)
		{
			waveText = waveNum.ToString();
		}
		else
		{
			waveText = waveNum + "/" + maxWaveNum;
		}
		if (bossWave)
		{
			MusicManager.SwitchMusicMode(true);
			NotificationsManager.ShowNotification(NotificationsManager.NotificationType.WaveBoss, waveText);
		}
		else
		{
			MusicManager.SwitchMusicMode(false);
			NotificationsManager.ShowNotification(NotificationsManager.NotificationType.Wave, waveText);
		}

		ObjectFinder.GetGameManager().NewWaweHandler(_waveNum, _maxWaveNum, _bossWave);
		ObjectPool.DestroyAllPooled();
	}

	public void SendGameOverPRC(bool isWinner, int teamId)
	{
		// Only the master sends, and only once, because gameOver is set after sending and later
		// calls return here; the restart countdown runs only in online games.
		if (gameOver)
		{
			return;
		}

		Debug.Log("SendGameOverPRC ");
		if (PhotonNetwork.isMasterClient)
		{
			Debug.Log("Master client is sending Game over RPC. Winner status: " + isWinner + " and winner/looser is: " + teamId);
			photonView.RPC("GameOverRPC", PhotonTargets.AllViaServer, isWinner, teamId);
			gameOver = true;

			if (!PhotonNetwork.offlineMode)
			{
				RestartTimerStart();
			}
		}
	}

	[PunRPC]
	public void GameOverRPC(bool isWinner, int teamId)
	{
		Debug.Log("Recieved Game Over RPC: Winner status: " + isWinner + " and winner/looser is: " + teamId);
		// teamId names the team the isWinner flag refers to, and other teams get the opposite, so
		// (false, 1) makes team 1 lose and every other team win.
		bool resultingWinnerStatus = teamId == PlayerSpawner.TeamId ? isWinner : !isWinner;

		MusicManager.SwitchMusicMode(false);
		SetLevelRating(resultingWinnerStatus);
		if (!PhotonNetwork.offlineMode)
		{
			ObjectFinder.GetUIGameTimers().StartRestartCooldown(restartCooldown);
		}

		ObjectFinder.GetGameManager().GameOver(resultingWinnerStatus);
	}

	public virtual void SetLevelRating(bool _win)
	{
		// Ratings are stored only in offline play, under the key m plus the mission id, and only
		// when levelRating beats the saved value.
		if (!PhotonNetwork.offlineMode)
		{
			return;
		}

		string missionPrefCode = "m" + MissionDataContainer.GetMissionData().id;
		int oldMissionRating = PlayerPrefs.GetInt(missionPrefCode, 0);

		if (levelRating > oldMissionRating)
		{
			Debug.Log("SAVING! Mission id: " + MissionDataContainer.GetMissionData().id + ", Current mission rating " + oldMissionRating + ", new levelRating " + levelRating);
			PlayerPrefs.SetInt(missionPrefCode, levelRating);
			PlayerPrefs.Save();
		}
	}

	public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		base.OnMasterClientSwitched(newMasterClient);

		if (!photonView.isSceneView)
		{
			return;
		}

		// Acts only when master status differs from the last recorded control state, so repeated
		// callbacks with no change do nothing.
		if (localControl != PhotonNetwork.isMasterClient)
		{
			localControl = PhotonNetwork.isMasterClient;
			if (PhotonNetwork.isMasterClient)
			{
				if (GameOver)
				{
					RestartTimerStart();
				}
				else
				{
					DirectorStart();
				}
			}
			else
			{
				DirectorStop();
			}
		}
	}

	protected void RestartTimerStart()
	{
		// Stopping any earlier countdown keeps a single timer running.
		if (restartTimerCoroutine != null)
		{
			StopCoroutine(restartTimerCoroutine);
		}

		if (timeUntillRestart == 100)
		{
			restartTimerCoroutine = StartCoroutine(RestartTimerCoroutine(restartCooldown));
		}
		else
		{
			restartTimerCoroutine = StartCoroutine(RestartTimerCoroutine(timeUntillRestart));
		}
	}

	IEnumerator RestartTimerCoroutine(int timeBeforeRestart)
	{
		Debug.Log("RestartTimerCoroutine started. Cooldown time: " + timeBeforeRestart);
		float restartCoolDownTime = timeBeforeRestart;
		timeUntillRestart = timeBeforeRestart;

		while (restartCoolDownTime > 0)
		{
			restartCoolDownTime -= Time.deltaTime;
			// The truncated remaining seconds go into the streamed field, so clients see the
			// countdown and a new master can resume from it.
			timeUntillRestart = (int)restartCoolDownTime;

			yield return null;
		}

		if (PhotonNetwork.isMasterClient)
		{
			ObjectFinder.GetPlayerSpawner().RestartGame();
		}
	}

	/// <summary>
	/// Waits a frame, then gathers non-player characters of the given team with a negative player
	/// id and kills each with 10000 damage, one per frame from the end of the list; entries already
	/// destroyed are just removed.
	/// </summary>
	protected IEnumerator DestroyAllActorsCor(int destroyedBaseTeamId)
	{
		yield return null;
		List<SearchableCharacter> searchableCharactersAll = CharacterStats.searhableCharacters;
		List<CharacterStats> csToDestroy = new List<CharacterStats>();
		SearchableCharacter sc = null;
		// The count is read once, so characters appended to the shared static list during the scan
		// are not visited.
		int scCount = searchableCharactersAll.Count;

		for (int i = 0; i < scCount; i++)
		{
			sc = searchableCharactersAll[i];
			if (sc.scTeamId == destroyedBaseTeamId)
			{
				if (!sc.scIsPlayer)
				{
					if (sc.scPlayerId == -777 || sc.scPlayerId < 0)
					{
						csToDestroy.Add(sc.csCharacterStats);
					}
				}
			}
		}

		CharacterStats cs = null;
		while (csToDestroy.Count > 0)
		{
			int indexToRemove = csToDestroy.Count - 1;
			cs = csToDestroy[indexToRemove];

			if (cs == null)
			{
				csToDestroy.Remove(cs);
			}
			else
			{
				cs.TakeDamage(Bullet.DamageType.Ballistic, 10000, 1, cs.transform.position, Vector3.zero, 10000, 0, -777);
				csToDestroy.Remove(cs);
			}
			yield return null;
		}
	}

	public bool NewPlayersCanSpawn()
	{
		if (waveNum > 5)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Swaps each position with a random one from itself to the end; integer Random.Range excludes
	/// its upper bound, so for 3 items index 0 picks from 0 to 2 and the last item swaps only with
	/// itself.
	/// </summary>
	protected void ShuffleList<T>(IList<T> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			T element = list[i];
			int random = Random.Range(i, list.Count);
			list[i] = list[random];
			list[random] = element;
		}
	}

	/// <summary>
	/// Called from Awake; overrides must call the base to load mission data and the three damage
	/// types.
	/// </summary>
	protected virtual void FindElements()
	{
		missionData = MissionDataContainer.GetMissionData();

		damageTypeList.Add((int)Bullet.DamageType.Ballistic);
		damageTypeList.Add((int)Bullet.DamageType.Fire);
		damageTypeList.Add((int)Bullet.DamageType.Frost);
	}

	protected virtual void CustomSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{

	}

	/// <summary>
	/// Subclass data is read or written first, then the game-over flag and restart time; both sides
	/// must keep this order for the ReceiveNext casts to match.
	/// </summary>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		CustomSerializeView(stream, info);

		if (stream.isWriting)
		{
			stream.SendNext(gameOver);
			stream.SendNext(timeUntillRestart);
		}
		else
		{
			gameOver = (bool)stream.ReceiveNext();
			timeUntillRestart = (int)stream.ReceiveNext();
		}
	}
}
