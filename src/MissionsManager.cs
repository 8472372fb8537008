using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages mission selection on the map and launching the selected level.
/// </summary>
public class MissionsManager : MonoBehaviour
{
	//variables
	public GameObject startMissionButton;
	/// <summary>
	/// Filled from child LevelButtons in hierarchy order; each button's index in this array is its
	/// buttonIndex.
	/// </summary>
	private LevelButton[] levelButtons;
	private LevelButton selectedLevelButton;
	private LevelButton levelButton;
	public RectTransform mapRectTransform;
	public RectTransform markerRectTransform;
	private Vector3 targetMapCoordinates;
	private MenuManager menuManager;
	private bool loadingScene;
	private MissionData missionData;
	private bool moveCorRunning;
	private float moveCorTime;

	private void Awake()
	{
		//find all levelbuttons
		levelButtons = GetComponentsInChildren<LevelButton>();
		//find mainmenu manager
		menuManager = ObjectFinder.GetMenuManager();

		//pass missionmanager reference to levelbuttons
		for (int i = 0; i < levelButtons.Length; i++)
		{
			levelButton = levelButtons[i];
			levelButton.missionsManager = this;
			levelButton.buttonIndex = i;
			levelButton.UpdateButton();
		}

		//set up last available level
		for (int i = levelButtons.Length; --i >= 0;)
		{
			levelButton = levelButtons[i];
			if (levelButton.available)
			{
				SelectMission(levelButton.buttonIndex, false);
				break;
			}
		}
	}
	/// <summary>
	/// Coroutines are stopped on disable, so the running flag is cleared here or a later slow
	/// selection would never start a new move.
	/// </summary>
	private void OnEnable()
	{
		moveCorRunning = false;
	}
	private void OnDisable()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Index must be valid for levelButtons. The map is moved by the negated marker position so the
	/// chosen point ends up at the map's local origin.
	/// </summary>
	public void SelectMission(int _buttonIndex, bool _slow = true)
	{
		//enable this mission
		selectedLevelButton = levelButtons[_buttonIndex];

		//deactivate all missions
		for (int i = 0; i < levelButtons.Length; i++)
		{
			levelButtons[i].SetActive(false);
		}
		//get mission info
		missionData = selectedLevelButton.missionData;
		//activate selected mission
		selectedLevelButton.SetActive(true);
		//progress to new map coordinates
		targetMapCoordinates = -selectedLevelButton.mapCoordsTransform.localPosition;
		//instantly move marker
		markerRectTransform.localPosition = selectedLevelButton.mapCoordsTransform.localPosition;
		//start smooth move coroutines
		if (_slow)
		{
			// A second selection during a move only resets the timer; the running coroutine reads
			// the new target each frame, so no second coroutine is started.
			if (moveCorRunning)
				moveCorTime = 0f;
			else
				StartCoroutine(MapMoveCoroutine());
		}
		else
		{
			mapRectTransform.localPosition = targetMapCoordinates;
		}

	}

	private void ShowStartMissionButton(bool _show)
	{
		startMissionButton.SetActive(_show);
	}

	private IEnumerator MapMoveCoroutine()
	{
		moveCorRunning = true;
		moveCorTime = 0f;
		while (moveCorTime < 1f)
		{
			// Lerps from the current position each frame, so the motion eases out and reaches the
			// target within about one second of moveCorTime.
			mapRectTransform.localPosition = Vector3.Lerp(mapRectTransform.localPosition, targetMapCoordinates, moveCorTime / 1f);
			moveCorTime += Time.deltaTime;
			yield return null;
		}
		moveCorRunning = false;
	}

	public void LeadLevel()
	{
		menuManager.clickPlay();
		// Guards against starting a second load while one is in progress.
		if (!loadingScene)
		{
			loadingScene = true;
			//set networking mode to offline
			PlayerPrefs.SetInt("ActiveMission", missionData.id);
			PlayerPrefs.SetInt("GameMode", (int)missionData.gameMode);
			PlayerPrefs.Save();
			// Offline mode plus a local room lets the same networked scene code run for
			// single-player missions.
			PhotonNetwork.offlineMode = true;
			if (!PhotonNetwork.inRoom)
			{
				PhotonNetwork.CreateRoom("oflineRoom");
			}

			SceneLoader.LoadLevel(missionData.sceneData.sceneName, ((int)missionData.gameMode).ToString());
			loadingScene = false;

		}
	}
}
