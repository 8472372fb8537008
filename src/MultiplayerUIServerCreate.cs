/*
 * Collects the settings for a new multiplayer room and hands them to NetworkLauncher. Start
 * restores the saved name and password from PlayerPrefs, fills the map, mode and difficulty
 * dropdowns, and sizes the player slider. The dropdown and slider callbacks then store the chosen
 * indices and count. CreateRoom turns the stored indices back into a scene id, a game mode and a
 * difficulty, and sends each as a string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerUIServerCreate : MonoBehaviour {


    public InputField serverNameInputField;
    public InputField serverPasswordInputField;

    public Slider playerCountSlider;
    public Text playerCountText;
    public Dropdown serverMapDropdown;
    public Dropdown serverModeDropdown;
    public Dropdown serverDifficultyDropdown;

    /// <summary>
    /// PlayerPrefs keys shared by Start, which restores the values, and the setters, which save
    /// every edit.
    /// </summary>
    private static string serverNamePrefKey = "ServerName";

    private static string serverPasswordPrefKey = "ServerPassword";

    public SceneData[] multiplayerScenes;
    
    [SerializeField]
    private string serverName;
    [SerializeField]
    private string serverPassword;
    [SerializeField]
    private int serverMapSelectedId;
    [SerializeField]
    private int serverModeSelectedId;
    [SerializeField]
    private int serverDifficultySelectedId;
    [SerializeField]
    private int playerCount;
    [SerializeField]
    private int sceneName;
    private int maxPlayerCount;
    private bool difficultyDependable;

    /// <summary>
    /// These lists run parallel to the mode and difficulty dropdowns: entry i of a list is the
    /// value shown as option i, so a dropdown index can be used directly as a list index.
    /// </summary>
    List<PlayerSpawner.GameMode> availableGameModes = new List<PlayerSpawner.GameMode>();
    List<PlayerSpawner.Difficulty> availableDifficulties = new List<PlayerSpawner.Difficulty>();
    /// <summary>
    /// Scratch list of option titles, reused for both dropdowns and cleared before each fill.
    /// </summary>
    List<string> options = new List<string>();

    private NetworkLauncher networkLauncher;

    // Use this for initialization
    void Start () {

        if (serverNameInputField != null)
        {
            if (PlayerPrefs.HasKey(serverNamePrefKey))
            {
                serverName = PlayerPrefs.GetString(serverNamePrefKey);
                serverNameInputField.text = serverName;
            }

            // Saving on end of edit means the name persists even if no room is created afterwards.
            InputField.SubmitEvent se = new InputField.SubmitEvent();
            se.AddListener(SetServerName);
            serverNameInputField.onEndEdit = se;
        }

        if (serverPasswordInputField != null)
        {
            if (PlayerPrefs.HasKey(serverPasswordPrefKey))
            {
                serverPassword = PlayerPrefs.GetString(serverPasswordPrefKey);
                serverPasswordInputField.text = serverPassword;
            }

            InputField.SubmitEvent se = new InputField.SubmitEvent();
            se.AddListener(SetServerPassword);
            serverPasswordInputField.onEndEdit = se;
        }

        if (serverMapDropdown != null)
        {
            serverMapSelectedId = 0;
            List<string> list = new List<string>();

            for (int i = 0; i < multiplayerScenes.Length; i++)
            {
                list.Add(LocalisationManager.Translate(multiplayerScenes[i].sceneTitle));
            }

            serverMapDropdown.AddOptions(list);

            serverMapDropdown.value = serverMapSelectedId;
            // The caption is written directly from the selected option's text so the visible label
            // matches the selection.
            serverMapDropdown.captionText.text = serverMapDropdown.options[serverMapSelectedId].text;
        }

        if (serverModeDropdown != null)
        {
            serverModeSelectedId = 0;

            availableGameModes.Clear();
            options.Clear();

            // Modes are added in a fixed order, and that order decides which game mode each
            // dropdown index maps to in CreateRoom and CheckGameModeLimitations.
            PlayerSpawner.GameMode gameMode;
            gameMode = PlayerSpawner.GameMode.CoopAssault;
            availableGameModes.Add(gameMode);
            options.Add(SceneLoader.GetGameModeTitle(gameMode));


            gameMode = PlayerSpawner.GameMode.TeamAssault;
            availableGameModes.Add(gameMode);
            options.Add(SceneLoader.GetGameModeTitle(gameMode));

            gameMode = PlayerSpawner.GameMode.Deathmatch;
            availableGameModes.Add(gameMode);
            options.Add(SceneLoader.GetGameModeTitle(gameMode));

            gameMode = PlayerSpawner.GameMode.TeamDeathmatch;
            availableGameModes.Add(gameMode);
            options.Add(SceneLoader.GetGameModeTitle(gameMode));

            gameMode = PlayerSpawner.GameMode.Defence;
            availableGameModes.Add(gameMode);
            options.Add(SceneLoader.GetGameModeTitle(gameMode));

            serverModeDropdown.AddOptions(options);

            serverModeDropdown.value = serverModeSelectedId;
            serverModeDropdown.captionText.text = serverModeDropdown.options[serverModeSelectedId].text;
        }

        if (serverDifficultyDropdown != null)
        {
            serverDifficultySelectedId = 0;

            availableDifficulties.Clear();
            // Removes the mode titles added above so the difficulty dropdown gets only difficulty
            // titles.
            options.Clear();

            PlayerSpawner.Difficulty difficulty;
            difficulty = PlayerSpawner.Difficulty.Easy;
            availableDifficulties.Add(difficulty);
            options.Add(SceneLoader.GetDifficultyTitle(difficulty));

            difficulty = PlayerSpawner.Difficulty.Medium;
            availableDifficulties.Add(difficulty);
            options.Add(SceneLoader.GetDifficultyTitle(difficulty));

            difficulty = PlayerSpawner.Difficulty.Hard;
            availableDifficulties.Add(difficulty);
            options.Add(SceneLoader.GetDifficultyTitle(difficulty));

            serverDifficultyDropdown.AddOptions(options);

            serverDifficultyDropdown.value = serverDifficultySelectedId;
            serverDifficultyDropdown.captionText.text = serverDifficultyDropdown.options[serverDifficultySelectedId].text;
        }

        if (playerCountSlider != null)
        {
            // Needs the mode list filled above, since CheckGameModeLimitations indexes it with the
            // selected mode.
            CheckGameModeLimitations();
            // The slider starts at half the mode's maximum using integer division; for example, a
            // maximum of 5 gives 2.
            playerCountSlider.value = maxPlayerCount / 2;
            playerCount = maxPlayerCount / 2;
        }

        networkLauncher = FindObjectOfType<NetworkLauncher>();
    }

    public void SetServerName(string value)
    {
        serverName = value;
        PlayerPrefs.SetString(serverNamePrefKey, serverName);
        Debug.Log("Set server name: " + value);
    }

    public void SetServerPassword(string value)
    {
        serverPassword = value;
        PlayerPrefs.SetString(serverPasswordPrefKey, serverPassword);
        Debug.Log("Set server password");
    }

    public void ServerMapDropdownValChange()
    {
        serverMapSelectedId = serverMapDropdown.value;

    }

    public void ServerModeDropdownValChange()
    {
        serverModeSelectedId = serverModeDropdown.value;
        // A new mode can lower the player cap and switches whether difficulty can be chosen.
        CheckGameModeLimitations();
    }

    public void ServerDifficultyDropdownValChange()
    {
        serverDifficultySelectedId = serverDifficultyDropdown.value;
    }

    private void CheckDifficultiDropdownVis()
    {
    }

    public void ServerPlayerCountChange()
    {
        // The text shows the raw slider value, while playerCount keeps it truncated to an int.
        playerCountText.text = playerCountSlider.value.ToString();
        playerCount = (int)playerCountSlider.value;
    }

    private void CheckGameModeLimitations()
    {
        // Looks up the limits for the selected mode; serverModeSelectedId must be a valid index
        // into availableGameModes.
        PlayerSpawner.GameMode gameMode = availableGameModes[serverModeSelectedId];

        GameModeData gameModeData = SceneLoader.GetGameModeData(gameMode);

        maxPlayerCount = gameModeData.maxPlayers;
        difficultyDependable = gameModeData.difficultyDependent;
        playerCountSlider.maxValue = maxPlayerCount;
        // Keeps the selection within the new cap; for example, a value of 6 becomes 4 when the cap
        // drops from 8 to 4.
        if (playerCountSlider.value > maxPlayerCount)
        {
            playerCountSlider.value = maxPlayerCount;
        }

        // Modes that are not difficulty dependent lock the difficulty dropdown, and CreateRoom
        // then sends Empty for them.
        serverDifficultyDropdown.interactable = difficultyDependable;
    }

    public void CreateRoom()
    {
        // Each dropdown index is mapped back through the parallel array or list built in Start.
        SceneData sceneData = multiplayerScenes[serverMapSelectedId];
        string sceneId = SceneLoader.GetSceneId(sceneData);

        PlayerSpawner.GameMode gameMode = availableGameModes[serverModeSelectedId];
        // Enums are sent as their integer values in string form.
        string gameModeString = ((int)gameMode).ToString();

        PlayerSpawner.Difficulty difficulty = availableDifficulties[serverDifficultySelectedId];
        string difficultString = ((int)difficulty).ToString();

        // Modes that ignore difficulty always send Empty regardless of the dropdown.
        if (!difficultyDependable)
        {
            difficultString = ((int)PlayerSpawner.Difficulty.Empty).ToString();
        }
        
        networkLauncher.CreateRoom(playerCount, serverPassword, serverName, sceneId, gameModeString, difficultString);

    }
}
