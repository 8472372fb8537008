/*
 * Loads scenes behind a splash screen and serves lookup tables for scenes, game modes and
 * difficulties through static wrappers. Every static call goes through Instance, which uses an
 * existing SceneLoader or instantiates the "SceneLoader" resource prefab. Only when it
 * instantiates does it run FindElements, which locates the UI parts and builds the name lists.
 * LoadLevel fills the splash texts, then LevelCoroutine loads the scene asynchronously, drives the
 * loading bar and fades the splash out. Scene, mode and difficulty ids are passed as strings
 * holding array indexes or enum values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text;

public class SceneLoader : MonoBehaviour
{
	public static int networkIdConst = 62345;
	public SceneData[] sceneData;
	public Image backgroundImage, menuLoadingImage;
	public Text sceneNameText, gameModeText, loadingStatusText, gameTitleText;
	public int networkDnsConst;

	private CanvasGroup canvasGroup;
	private static SceneLoader _instance;
	private List<string> translatedSceneNames = new List<string>();
	private List<GameModeData> gameModeData = new List<GameModeData>();
	private List<DifficultyData> difficultyData = new List<DifficultyData>();
	private static GameObject splashScreen;
	private static Slider loadingBar;
	private static bool sceneLoading, statusChanged;

	/// <summary>
	/// Set by FindElements; null until that has run.
	/// </summary>
	private static string sessionId;

	public static string SessionId
	{
		get{
			return sessionId;
		}
	}

	public static string GameName
	{
		get
		{
			return "tpsgame";
		}
	}

	public static int NetworkDNSConst()
	{
		return Instance.networkDnsConst;
	}

	void SetLoadingScreen(string _sceneName, string _modeId)
	{
		// An unknown name falls back to the first entry, so the background shows that scene's
		// sprite.
		SceneData sd = GetSceneDataByName (_sceneName);

		// The name "menu" switches to the menu layout: the title and menu image are shown and the
		// scene and mode texts are cleared.
		if (_sceneName == "menu") 
		{
			sceneNameText.text = string.Empty;
			gameModeText.text = string.Empty;
			menuLoadingImage.enabled = true;
			gameTitleText.enabled = true;
		}
		else 
		{
			gameModeText.text = GetGameModeTitle (_modeId);
			sceneNameText.text = LocalisationManager.Translate (sd.sceneTitle);
			menuLoadingImage.enabled = false;
			gameTitleText.enabled = false;
		}

		backgroundImage.sprite = sd.sceneSprite;
	}

	void LoadScene(string sceneName) 
	{
		splashScreen.SetActive (true);
		Debug.Log ("Start scene load");
		StartCoroutine (LevelCoroutine (sceneName));
	}

	public SceneData GetSceneDataByName(string sceneName) 
	{
		for (int i = 0; i < sceneData.Length; i++) 
		{
			if (sceneData [i].sceneName == sceneName) 
			{
				return sceneData [i];
			}
		}

		// Unknown names fall back to the first entry; an empty array makes this index throw.
		return sceneData [0];
	}

	public string GetSceneIdInstance(SceneData _sceneData)
	{
		for (int i = 0; i < sceneData.Length; i++)
		{
			// Uses reference comparison, so only an element of this array matches; anything else
			// gives "0".
			if (sceneData [i] == _sceneData)
			{
				return i.ToString ();
			}
		}

		return "0";
	}

	public SceneData GetSceneDataInstance(string _stringId)
	{
		int id;
		// A string that does not parse leaves id at 0, which selects the first scene.
		int.TryParse (_stringId, out id);

		// Ids at or past the end of the array give null.
		if (id < sceneData.Length)
		{
			return sceneData [id];
		}

		return null;
	}

	public string GetSceneTitleInstance(string _stringId)
	{
		int id;
		int.TryParse (_stringId, out id);

		if (id < translatedSceneNames.Count) 
		{
			return translatedSceneNames [id];
		}

		return null;
	}

	public string GetGameModeTitleInstance(string _stringId)
	{
		int id;
		int.TryParse (_stringId, out id);

		// Mode ids index the list built in FindElements; an unparsable string reads entry 0.
		return gameModeData [id].translatedName;
	}

	public string GetGameModeTitleInstance(PlayerSpawner.GameMode _gameMode)
	{
		// The enum cast to int works as an index because FindElements adds entry i for the enum
		// value i.
		int id = (int)_gameMode;

		return gameModeData [id].translatedName;
	}

	public GameModeData GetGameModeDataInstance(PlayerSpawner.GameMode _gameMode)
	{
		int id = (int)_gameMode;

		return gameModeData [id];
	}

	public PlayerSpawner.GameMode GetGameModeInstance(string _stringId)
	{
		int id;
		int.TryParse (_stringId, out id);

		return (PlayerSpawner.GameMode)id;
	}

	public string GetDifficultyTitleInstance(string _stringId)
	{
		int id;
		int.TryParse (_stringId, out id);

		return difficultyData [id].translatedName;
	}

	public string GetDifficultyTitleInstance(PlayerSpawner.Difficulty _difficulty)
	{
		int id = (int)_difficulty;

		return difficultyData [id].translatedName;
	}

	public PlayerSpawner.Difficulty GetDifficultyInstance(string _stringId)
	{
		int difficulty;
		int.TryParse (_stringId, out difficulty);

		return (PlayerSpawner.Difficulty)difficulty;
	}

	IEnumerator LevelCoroutine(string sceneName) 
	{
		splashScreen.SetActive (true);
		// Resets the alpha and status text in case an earlier load faded the group out.
		canvasGroup.alpha = 1f;
		loadingStatusText.text = "LOADING...";
		statusChanged = false;
		// Set before the first yield, so LoadLevel ignores any call that arrives meanwhile.
		sceneLoading = true;

		// Waiting one frame lets the splash screen render before loading starts.
		yield return null;

		var async = SceneManager.LoadSceneAsync(sceneName);
		async.allowSceneActivation = true;

		while (!async.isDone) 
		{
			if (loadingBar != null)
			{
				// Unity reports progress up to 0.9 before the scene activates. Scaling by 110
				// turns 0.9 into 99, and the value is set to 100 after the load.
				loadingBar.value = async.progress * 110.0f;
			}

			// statusChanged makes the text switch only once per load.
			if (async.progress > 0.89f && !statusChanged) 
			{
				loadingStatusText.text = "ALMOST THERE...";
				statusChanged = true;
			}

			yield return null;
		}

		sceneLoading = false;
		// Makes the loaded scene active, so objects created afterwards are placed in it.
		SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
		loadingBar.value = 100;
		// The splash stays fully visible for 0.7 seconds (1.0 minus 0.3), then fades over 0.3
		// seconds.
		float totalLifeTime = 1.0f;
		float fadeTime = 0.3f;

		float lifetime = 0.0f;

		while(lifetime < (totalLifeTime - fadeTime))
		{
			lifetime += Time.deltaTime;
			yield return null;
		}

		lifetime = 0;

		while(lifetime < fadeTime)
		{
			// Alpha falls linearly from 1 toward 0; at lifetime 0.15 it is 0.5.
			canvasGroup.alpha = (1.0f - lifetime / fadeTime);
			lifetime += Time.deltaTime;
			yield return null;
		}

		splashScreen.SetActive(false);
	}

	void FindElements()
	{
		canvasGroup = GetComponentInChildren <CanvasGroup>();
		// Parts are found by object name. The last match for each name wins, and the static
		// references are shared by every SceneLoader.
		Transform[] tra = GetComponentsInChildren<Transform>();

		foreach (Transform tr in tra) 
		{
			if (tr.name == "LoadingScreen") 
			{
				splashScreen = tr.gameObject;
			}

			if (tr.name == "LoadingBar") 
			{
				loadingBar = tr.GetComponent<Slider> ();
			}
		}

		for (int i = 0; i < sceneData.Length; i++) 
		{
			translatedSceneNames.Add (LocalisationManager.Translate(sceneData [i].sceneTitle));
		}

		string[] gameModes = System.Enum.GetNames (typeof(PlayerSpawner.GameMode));

		// Adds one entry per GameMode name, built by casting each index back to the enum.
		for (int i = 0; i < gameModes.Length; i++) 
		{
			gameModeData.Add (CreateNewGameModeData(i));
		}

		string[] difficulties = System.Enum.GetNames (typeof(PlayerSpawner.Difficulty));

		for (int i = 0; i < difficulties.Length; i++) 
		{
			difficultyData.Add (new DifficultyData(i, GetDifficultyTitleTranslated((PlayerSpawner.Difficulty)i)));
		}

		StringBuilder stringBuilder = new StringBuilder ();
		const string chars = "XJ4UKM28xBz452tMdYGUrheB8B3zk4sp";

		for (var i = 0; i < 5; i++)
		{
			// Each of the five characters is drawn from the set above. The int overload of
			// Random.Range excludes the upper bound, so every index is valid.
			stringBuilder.Append(chars[Random.Range(0, chars.Length)]);
		}

		sessionId = stringBuilder.ToString ();

		// Stays hidden until LoadScene shows it.
		splashScreen.SetActive(false);
	}

	/// <summary>
	/// Gives each mode fixed settings. Modes without an explicit case share the default entry,
	/// which differs from the other unnamed entries only in its last flag.
	/// </summary>
	private GameModeData CreateNewGameModeData(int _id)
	{
		switch ((PlayerSpawner.GameMode)_id)
		{
		case PlayerSpawner.GameMode.TeamDeathmatch:
			return new GameModeData (_id, 8, 0, 3, "TEAM DEATHMATCH", false, true, false, true);
		case PlayerSpawner.GameMode.Deathmatch:
			return new GameModeData (_id, 8, 0, 3, "DEATHMATCH", false, false, true, true);
		case PlayerSpawner.GameMode.Defence:
			return new GameModeData (_id, 4, 5, 7, "DEFENCE", true, false, false, false);
		case PlayerSpawner.GameMode.CoopAssault:
			return new GameModeData (_id, 4, 5, 7, "COOP ASSAULT", true, false, false, false);
		case PlayerSpawner.GameMode.Survive:
			return new GameModeData (_id, 4, 2, 3, "SURVIVE", true, false, false, false);
		case PlayerSpawner.GameMode.TeamAssault:
			return new GameModeData (_id, 8, 0, 7, "PVP ASSAULT", false, true, false, true);
		case PlayerSpawner.GameMode.PlaceHolder1:
			return new GameModeData (_id, 8, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.PlaceHolder2:
			return new GameModeData (_id, 8, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.Training:
			return new GameModeData(_id, 2, 0, 5, "TRAINING", false, false, false, false);
		case PlayerSpawner.GameMode.Single:
			return new GameModeData(_id, 1, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.Demo:
			return new GameModeData(_id, 1, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.PlaceHolder4:
			return new GameModeData (_id, 8, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.PlaceHolder5:
			return new GameModeData (_id, 8, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.PlaceHolder6:
			return new GameModeData (_id, 8, 0, 3, null, false, false, false, false);
		case PlayerSpawner.GameMode.Empty:
			return new GameModeData(_id, 8, 0, 3, null, false, false, false, false);
		default:
			return new GameModeData(_id, 8, 0, 3, null, false, false, false, true);
		}
	}

	/// <summary>
	/// Returns the difficulty titles, with null for Empty and for any value without a case.
	/// </summary>
	private string GetDifficultyTitleTranslated(PlayerSpawner.Difficulty _difficulty)
	{
		switch (_difficulty)
		{
		case PlayerSpawner.Difficulty.Easy:
			return "EASY";
		case PlayerSpawner.Difficulty.Medium:
			return "MEDIUM";
		case PlayerSpawner.Difficulty.Hard:
			return "HARD";
		case PlayerSpawner.Difficulty.Empty:
			return null;
		default:
			return null;
		}
	}

	/// <summary>
	///Запуск сцены из любого места кода инициализации.
	/// </summary>
	/// <param name="sceneName"></param>
	public static void LoadLevel(string sceneName, string modeId) 
	{
		// Ignores requests while a load is running; the flag clears when the async load finishes,
		// before the fade-out.
		if (sceneLoading) 
		{
			return;
		}

		// The texts are set first, so the splash shows the right scene when LoadScene activates
		// it.
		Instance.SetLoadingScreen (sceneName, modeId);
		Instance.LoadScene (sceneName);
	}

	/// <summary>
	/// Like the wrappers below, resolves the singleton through Instance, which creates it on first
	/// use.
	/// </summary>
	public static string GetSceneId(SceneData _sceneData)
	{
		return Instance.GetSceneIdInstance (_sceneData);
	}

	public static SceneData GetSceneData(string _stringId)
	{
		return Instance.GetSceneDataInstance (_stringId);
	}

	public static string GetSceneTitle(string _stringId)
	{
		return Instance.GetSceneTitleInstance (_stringId);
	}

	public static PlayerSpawner.GameMode GetGameMode(string _stringId)
	{
		return Instance.GetGameModeInstance (_stringId);
	}

	public static string GetGameModeTitle(string _stringId)
	{
		return Instance.GetGameModeTitleInstance (_stringId);
	}

	public static string GetGameModeTitle(PlayerSpawner.GameMode _gameMode)
	{
		return Instance.GetGameModeTitleInstance (_gameMode);
	}

	public static GameModeData GetGameModeData(PlayerSpawner.GameMode _gameMode)
	{
		return Instance.GetGameModeDataInstance (_gameMode);
	}

	public static PlayerSpawner.Difficulty GetDifficulty(string _stringId)
	{
		return Instance.GetDifficultyInstance (_stringId);
	}

	public static string GetDifficultyTitle(string _stringId)
	{
		return Instance.GetDifficultyTitleInstance (_stringId);
	}

	public static string GetDifficultyTitle(PlayerSpawner.Difficulty _difficulty)
	{
		return Instance.GetDifficultyTitleInstance (_difficulty);
	}

	public static SceneLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				// An instance already in the scene is used as found; FindElements and
				// DontDestroyOnLoad run only for one created from the prefab here.
				_instance = (SceneLoader)FindObjectOfType (typeof(SceneLoader));

				if (_instance == null) 
				{
					// Resources.Load needs a prefab named "SceneLoader" in a Resources folder;
					// without it, Instantiate receives null and fails.
					GameObject controller = Instantiate (Resources.Load<GameObject> ("SceneLoader"));
					_instance = controller.GetComponent<SceneLoader>();
					controller.name = "(singleton) " + typeof(SceneLoader).ToString ();
					_instance.FindElements ();
					DontDestroyOnLoad (controller);
				}
			}

			return _instance;
		}
	}
}
