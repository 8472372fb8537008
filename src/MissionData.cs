/*
 * Mission settings asset plus a persistent singleton that picks the active mission. MissionData
 * holds scene, mode, difficulty, limits, unlock links and wave settings. MissionDataContainer
 * searches its singleplayer array when offline or its multiplayer array online, and returns the
 * entry whose id matches the chosen mission id.
 */
using UnityEngine;

public class MissionData : ScriptableObject
{
	public string missionName;
	public SceneData sceneData;
	public int id;
	public PlayerSpawner.GameMode gameMode;
	public PlayerSpawner.Difficulty difficulty;
	[Space(10)]
	public float maxGameTime;
	public int pointsToWin;
	[Space(10)]
	public bool availableOnStart;
	[SerializeField] string playerPrefsKey;
	public MissionData availableAfterMission;

	/**************************	Assault	***********************/
	public int startEnemyCount = 10;
	public int startEnemyPower = 24;
	public int startEnemyTier = 1;

	public int maxWaveNum = 5;
	public int bossWaveEvery = 5;

	public int currencyReward = 5;

	public string GetPlayerPrefsKey()
	{
		// An empty key is filled as m plus id, e.g. id 3 gives m3, and kept for later calls.
		if (playerPrefsKey == string.Empty)
		{
			playerPrefsKey = "m" + id;
		}

		return playerPrefsKey;
	}
}

public class MissionDataContainer : MonoBehaviour
{
	private static MissionDataContainer _instance;

	public MissionData[] missionDataSingleplayer;
	public MissionData[] missionDataMultiplayer;

	MissionData[] missionDataArray;
	MissionData missionData;

	private void Initialize()
	{

	}

	MissionData GetMissionDataInstance()
	{
		int missionId = 0;
		bool offline = false;

		if (PhotonNetwork.offlineMode)
		{
			missionId = PlayerPrefs.GetInt("ActiveMission", 0);
			offline = true;
		}
		else
		{
			// Online, the id comes from the room property diff; an unparsable value leaves 0, and
			// anything above 2 falls back to 0, so 5 selects mission 0.
			string k = PhotonNetwork.room.CustomProperties["diff"].ToString();
			int.TryParse(k, out missionId);
			missionId = missionId > 2 ? 0 : missionId;
			offline = false;
		}

		missionDataArray = offline ? missionDataSingleplayer : missionDataMultiplayer;

		for (int i = 0; i < missionDataArray.Length; i++)
		{
			missionData = missionDataArray[i];
			if (missionData.id == missionId)
			{
				return missionData;
			}
		}

		// Null means no mission in the array has the chosen id, and callers such as
		// Director.SetLevelRating read .id from the result.
		return null;
	}

	public static MissionData GetMissionData()
	{
		return instance.GetMissionDataInstance();
	}

	public static MissionDataContainer instance
	{
		get
		{
			// On first access it reuses a container already in the scene, or instantiates the
			// MissionDataContainer prefab from Resources and keeps it across scene loads.
			if (_instance == null)
			{
				// Search for existing instance.
				_instance = (MissionDataContainer)FindObjectOfType(typeof(MissionDataContainer));

				// Create new instance if one doesn't already exist.
				if (_instance == null)
				{
					// Need to create a new GameObject to attach the singleton to.
					GameObject singletonObject = Instantiate(Resources.Load<GameObject>("MissionDataContainer"));
					_instance = singletonObject.GetComponent<MissionDataContainer>();
					singletonObject.name = "(singleton) " + typeof(MissionDataContainer).ToString();

					// Make instance persistent.
					DontDestroyOnLoad(singletonObject);
				}

				_instance.Initialize();
			}

			return _instance;
		}
	}
}
