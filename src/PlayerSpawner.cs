/*
 * Sets up the local player's session in a scene. On Start it falls back to an offline room when
 * none is joined, reads the game mode from mission data or the room's "mode" property, and derives
 * the team rules. It spawns the mode's director when offline or on the master client, and
 * network-spawns this player's score counter. Avatars are spawned later through the PlayerSpawn
 * overloads, which pick a spawn point from scene markers by mode and team. Player id, team and
 * mode live in static fields that other classes read. Online, a ping coroutine publishes each
 * client's average round-trip time, and the master client periodically hands mastership to the
 * lowest-ping player.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class PlayerSpawner : Photon.PunBehaviour

{
    /// <summary>
    /// Prefab used for the avatar. When null, PlayerSpawn fills it from the character id saved in
    /// PlayerPrefs, and PlayerSpawn(int) overwrites it. Its name is passed to
    /// PhotonNetwork.Instantiate, so it must match a loadable resource name.
    /// </summary>
    public GameObject playerPrefab;

    [Space(10)]
    public GameObject directorDemo;
    public GameObject directorSurvive;
    public GameObject directorDefence;
    public GameObject directorDeathmatch;
    public GameObject directorAssault;
    public GameObject directorTraining;

    /// <summary>
    /// Raised from SetTeam after the static team id, the score counter and the searchable character
    /// have been updated.
    /// </summary>
    public delegate void PlayerTeamChange(int newTeamId);
    public static event PlayerTeamChange OnPlayerTeamChange;

    public enum Difficulty
    {
        Easy, Medium, Hard, Empty,
    }

    /// <summary>
    /// Offline, modes come from MissionDataContainer; online, SceneLoader maps the room's "mode"
    /// property. The "menu" scene forces Demo when offline.
    /// </summary>
    public enum GameMode
    {
        TeamDeathmatch, Deathmatch, Defence, CoopAssault, Survive, TeamAssault,
        PlaceHolder1, PlaceHolder2, Training,
        Single, Demo,  PlaceHolder4, PlaceHolder5, PlaceHolder6, Empty
    }

    int playerModelId;

    /// <summary>
    /// Unity does not serialize static fields, so these values come only from code:
    /// GetGameSettings, SetTeam and the public properties.
    /// </summary>
    [SerializeField]
    static int playerId = 0;
    [SerializeField]
    static int teamId = 0;


    static GameMode gameMode;
    [SerializeField]
    bool localGame = false;

    /// <summary>
    /// Filled by GetGameSettings from SceneLoader's GameModeData; Initiaziled becomes true once
    /// they are set.
    /// </summary>
    static bool teamBasedGameMode = false;
    static bool pvpGameMode = false;
    static bool individulaBasedGameMode = false;
    static  bool initiaziled = false;

    /// <summary>
    /// True only in the "menu" scene. It turns the avatar's Ai on and its PlayerController off.
    /// </summary>
    bool demo = false;

    public static GameObject myActivePlayer;
    public static NetworkScoreCounter myScoreCounter;

    PlayerController ownerPlayerController;
    NetworkAgent networkAgent;
    Ai ai;
    GameObject[] respawnPositions;
    GameObject[] players;
    GameObject playerSpawnPosPVE;
    GameObject playerSpawnPosAssault_1, playerSpawnPosAssault_2;
    string sceneName, mySceneName;
    string playerName;
    int connectedPlayerId;
    GameManager gameManager;
    float waitTime = 0f;
    /// <summary>
    /// Keeps two PingChecker coroutines from running at once; it is set while sampling and cleared
    /// when the coroutine ends.
    /// </summary>
    bool pingCheckerRunning = false;
    /// <summary>
    /// Set when the average ping exceeds the limit while a manual region is saved, and passed to
    /// GameManager on disconnect.
    /// </summary>
    bool maxPingExceeded = false;

    private  bool randomSpawnPos = false;
    private Transform spawnPosTransform;
    private Transform spawnPosPVETransform;
    private Transform spawnPosAssaultTransform;

    /// <summary>
    /// Buffer reused by GetSpawnPositionPVP and cleared on every call.
    /// </summary>
    List<Transform> enemyTransforms = new List<Transform> ();

    public static GameMode MyGameMode { get { return gameMode; } set { gameMode = value; } }

    public static bool PvpGameMode { get { return pvpGameMode; } }
    public static bool TeamBasedGameMode { get { return teamBasedGameMode; } }
    public static bool IndividulaBasedGameMode { get { return individulaBasedGameMode; } }
    public static bool Initiaziled { get { return initiaziled; } }
    public bool LocalGame { get { return localGame; } set { localGame = value; } }
    public static int PlayerId { get { return playerId; } set { playerId = value; } }
    public static int TeamId { get { return teamId; } set { teamId = value; } }

    public PlayerController OwnerPlayerController { get { return ownerPlayerController; } }

    /// <summary>
    /// Reads from the current avatar, so myActivePlayer must already be spawned.
    /// </summary>
    public float CorrectedMaxHealth { get { return myActivePlayer.GetComponent<CharacterStats>().CorrectedMaxHealth; } }

    /// <summary>
    /// Assigned in Start rather than Awake, so other objects' Awake cannot rely on it.
    /// </summary>
    public static PlayerSpawner Instance;

    void Awake()

    {
        // Must run before FindComponents, which asks ObjectFinder for the GameManager.
        ObjectFinder.Initialise ();
        FindComponents();

	}

	void Start()

	{   
		Instance = this;

        Debug.LogWarning("Connected to network: <Color=Blue><b> " + !PhotonNetwork.offlineMode + " </b></Color>", this);

        // The menu demo always switches to offline mode and creates a local room if none is
        // joined. Other scenes fall back to offline only when not in a room, so a scene loaded
        // from an online room stays online.
        if(demo)
        {
            PhotonNetwork.offlineMode = true;

            if(!PhotonNetwork.inRoom)
            {
                PhotonNetwork.CreateRoom("oflineRoom");
            }
        }

        if (!demo)
        {
            if (!PhotonNetwork.inRoom)
            {
                PhotonNetwork.offlineMode = true;
                PhotonNetwork.CreateRoom("oflineRoom");
            }
        }

        // this makes sure we can use PhotonNetwork.LoadLevel() on the master client and all clients in the same room sync their level automatically
        PhotonNetwork.automaticallySyncScene = true;
        // Turns dispatch back on after LoadMyScene paused it for the level load.
        PhotonNetwork.isMessageQueueRunning = true;
 
        if (PhotonNetwork.offlineMode)
        {
            GetGameSettings(true);
  
            SpawnDirector();
        }
        else
        {
            GetGameSettings(false);

            // Only the master client lists the room, tells the other clients to load this scene
            // and spawns the shared director, so a room gets one director.
            if(PhotonNetwork.isMasterClient)
            {
                PhotonNetwork.room.IsVisible = true;

                photonView.RPC("LoadMyScene", PhotonTargets.Others, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

                SpawnDirector();
            }

            if(!pingCheckerRunning)
            {
                StartCoroutine(PingChecker());
            }
        }

        // An unset Photon nickname stays "Player"; it becomes for example "Player 3" for PlayerId
        // 3. This relies on GetGameSettings having set the id above.
        string playerName = PhotonNetwork.player.NickName;
       
        if(playerName == "Player")
        {
            playerName = "Player " + PlayerId;

            PhotonNetwork.player.NickName = playerName;
        }

        // Runs after GetGameSettings, so the counter gets the final player id and starting team.
        // SetTeam later depends on myScoreCounter being set here.
        SpawnScoreCounter(PlayerId, TeamId, playerName);

        PhotonNetwork.sendRate = 20;
        PhotonNetwork.sendRateOnSerialize = 15;

        PhotonNetwork.player.SetScore(0);
    }

    /// <summary>
    /// Only the master client acts: it destroys all networked objects and reloads the active scene,
    /// which automaticallySyncScene carries to the room.
    /// </summary>
    public void RestartGame()
    {
        if ( PhotonNetwork.isMasterClient ) 
        {
            Debug.Log( "I am master client. Restarting scene!" );
            PhotonNetwork.DestroyAll();

            PhotonNetwork.LoadLevel( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name );
        }
    }

    /// <summary>
    /// The message is always shown locally; spam messages are not sent to other clients.
    /// </summary>
    public void SendChatRPC( int messageType, bool isSpam = false ) 
    {
        ChatRPC(playerId, teamId, messageType);

        if (!isSpam)
        {
            photonView.RPC("ChatRPC", PhotonTargets.Others, playerId,teamId, messageType);
        }
    }

    [PunRPC]
    public void LoadMyScene(string sceneName)
    {
        // Stops dispatching incoming network messages while the new level loads; Start in that
        // scene turns the queue back on.
        PhotonNetwork.isMessageQueueRunning = false;
        PhotonNetwork.LoadLevel(sceneName);
    }

    [PunRPC]
    public void ChatRPC( int _playerId, int _teamId, int _messageType ) 
    {
        NetworkMsgVisualizer.ShowChatMessage(_playerId, _teamId, _messageType);
      
    }

    void GetGameSettings(bool _localGame)
    {
        // Offline, the mode comes from mission data, the "menu" scene is forced to Demo and the
        // player id is fixed at 0. Online, the mode comes from the room's "mode" property and the
        // id is the Photon player ID. Online with no room, both keep their previous values.
        if (_localGame)
        {
            MissionData missionData = MissionDataContainer.GetMissionData();
            MyGameMode = missionData.gameMode;

            if (sceneName == "menu")
            {
                MyGameMode = GameMode.Demo;
            }

            playerId = 0;
        }
        else
        {
            if (PhotonNetwork.room != null)
            {
                string str = PhotonNetwork.room.CustomProperties["mode"].ToString();
                MyGameMode = SceneLoader.GetGameMode(str);

                playerId = PhotonNetwork.player.ID;
            }
        }
        

        // Every player starts on team 0. In individual modes the team equals the player id, so
        // each player is a team of one; for example, player 4 is team 4.
        teamId = 0;

        GameModeData currentGameModeData = SceneLoader.GetGameModeData(MyGameMode);
        pvpGameMode = currentGameModeData.pvpGameMode;
        teamBasedGameMode = currentGameModeData.teamBasedGameMode;
        individulaBasedGameMode = currentGameModeData.individulaBasedGameMode;
       
        if (individulaBasedGameMode)
        {
            teamId = playerId;
        }

        // Balancing is deferred two frames, so Start finishes, including SpawnScoreCounter, before
        // TeamSwitch counts the counters and possibly calls SetTeam, which needs myScoreCounter.
        if (teamBasedGameMode)
        {
            StartCoroutine(SetTeamOnStart());
        }
        
 
        initiaziled = true;
    }

    IEnumerator SetTeamOnStart()
    {
        yield return null;
        yield return null;
        TeamSwitch();
    }

    void SpawnDirector()
    {
        // The lobby scene gets no director.
        if (sceneName == "lobby") {
            return;
        }

        // Destroy all directors in scene
        GameObject[] existingDirectors = GameObject.FindGameObjectsWithTag("Director");
        if (existingDirectors.Length != 0)
        {
            foreach (GameObject director in existingDirectors)
            {
                Destroy(director);
            }
        }
        

        GameObject directorToSpawn;
        // Deathmatch and TeamDeathmatch share one director, as do CoopAssault and TeamAssault.
        // Survive, Single and every mode not listed get the survive director.
        switch (gameMode)
        {
            case GameMode.Demo: directorToSpawn = directorDemo; break;
            case GameMode.Deathmatch: directorToSpawn = directorDeathmatch; break;
            case GameMode.TeamDeathmatch: directorToSpawn = directorDeathmatch; break;
            case GameMode.Defence: directorToSpawn = directorDefence; break;
            case GameMode.CoopAssault: directorToSpawn = directorAssault; break;
            case GameMode.TeamAssault: directorToSpawn = directorAssault; break;
            case GameMode.Training: directorToSpawn = directorTraining; break;
            case GameMode.Single: directorToSpawn = directorSurvive; break;
            default: directorToSpawn = directorSurvive; break;
        }

        // A scene object belongs to the room rather than to this client, so the director is not
        // removed when this client leaves.
        directorToSpawn = PhotonNetwork.InstantiateSceneObject(directorToSpawn.name, Vector3.zero, Quaternion.identity, 0, null);
    }
     
    void SpawnScoreCounter(int newPlayerId, int newTeamId, string newPlayername)
    {

        int level = ExperienceVisualizer.GetLevel();

        // The resource named "ScoreCounter" is spawned over the network. It is kept in the static
        // myScoreCounter, which SetTeam uses later.
        GameObject mySocreCounter = PhotonNetwork.Instantiate("ScoreCounter", Vector3.zero, Quaternion.identity, 0);

        myScoreCounter = mySocreCounter.GetComponent<NetworkScoreCounter>();

        myScoreCounter.SetScoreCounter( level, newPlayerId, newTeamId, newPlayername);

    }

    List<NetworkScoreCounter> networkScoreCounters;
    NetworkScoreCounter networkScoreCounter;

    /// <summary>
    /// Balances teams 0 and 1 by counting the registered score counters per team; counters with
    /// other team ids are ignored. This player moves only when his own team is strictly larger. For
    /// example, red 3 and blue 1 with teamId 0 gives SetTeam(1) and the blue notification, while
    /// red 2 and blue 2 leaves the team unchanged.
    /// </summary>
    public void TeamSwitch()
    {
        int playersInRedTeamsnum = 0;
        int playersInBlueTeamsnum = 0;


        networkScoreCounters = NetworkScoreCounter.NetworkScoreCounters;

        for (int i = 0; i < networkScoreCounters.Count; i++)
        {
            networkScoreCounter = networkScoreCounters[i];

            if (networkScoreCounter.teamId == 0)
            {
                playersInRedTeamsnum += 1;
            }
            else if (networkScoreCounter.teamId == 1)
            {
                playersInBlueTeamsnum += 1;
            }
        }

        if (teamId == 0)
        {
            if (playersInRedTeamsnum > playersInBlueTeamsnum)
            {
                SetTeam(1);
                NotificationsManager.ShowNotification(NotificationsManager.NotificationType.Blue);
            }
        }
        else if (teamId == 1)
        {
            if (playersInBlueTeamsnum > playersInRedTeamsnum)
            {
                SetTeam(0);
                NotificationsManager.ShowNotification(NotificationsManager.NotificationType.Red);
            }
        }
    }

    void SetTeam(int newTeamId)
    {
        Debug.Log("Set team: " + newTeamId);

        // The static id is updated first, so handlers of OnPlayerTeamChange already read the new
        // TeamId.
        TeamId = newTeamId;

        myScoreCounter.SetTeam( newTeamId);

        SearchableCharacter.SetTeam(PlayerId, newTeamId);


        if(OnPlayerTeamChange != null)
        {
            OnPlayerTeamChange(newTeamId);
        }
    }

    public void PlayerSpawn(int modelNum)
    {
        // The chosen character's prefab is kept in playerPrefab, so later respawns use it too.
        playerPrefab = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Character, modelNum).prefab;
        PlayerSpawn();
    }

    /// <summary>
    /// The current avatar's health, ammo and ability data are saved before it is destroyed. The
    /// already existing model then becomes the active player and gets the camera, the radar and
    /// control. myActivePlayer must not be null here.
    /// </summary>
    public void ChangeActivePlayer(GameObject newPlayerModel)
    {
        myActivePlayer.GetComponent<CharacterStats>().SaveHealthState();
        myActivePlayer.GetComponent<WeaponManager>().SaveAmmoState();
        myActivePlayer.GetComponent<AbilitiesManager>().SaveData();

        DestroyActivePlayer();

        myActivePlayer = newPlayerModel;

        GameCamera.SetFollowTarget(newPlayerModel.transform, playerId);

        Radar.StartRadar(myActivePlayer.transform);

        myActivePlayer.GetComponent<NetworkAgent>().ChangeControlMode(true);
    }

    public void RestoreActivePlayer()
    {
        if(myActivePlayer!= null)
        {
            // The new avatar appears at the current active object's vehicleExit pose.
            Vector3 newSpawnPosition = myActivePlayer.GetComponent<ComponentFinder>().vehicleExit.position;
            Quaternion newSpawnRotation = myActivePlayer.GetComponent<ComponentFinder>().vehicleExit.rotation;

            myActivePlayer.GetComponent<NetworkAgent>().ChangeControlMode(false);

            // The reference is cleared before PlayerSpawn, so DestroyActivePlayer inside it leaves
            // this object in the scene instead of destroying it.
            myActivePlayer = null;
            PlayerSpawn(newSpawnPosition, newSpawnRotation);
            StartCoroutine(RestorePlayerStatsCor());
        }
    }

    /// <summary>
    /// Waits three frames, then loads the health, ammo and ability data saved by ChangeActivePlayer
    /// into the newly spawned avatar.
    /// </summary>
    IEnumerator RestorePlayerStatsCor()
    {
        yield return null;
        yield return null;
        yield return null;

        // Restore health state
        myActivePlayer.GetComponent<CharacterStats>().LoadHealthState();
        myActivePlayer.GetComponent<WeaponManager>().LoadAmmoState();
        myActivePlayer.GetComponent<AbilitiesManager>().LoadData();
    }

    void DestroyActivePlayer()
    {
        // Destroy active player before spawn new
        if (myActivePlayer!= null)
        {
            PhotonNetwork.Destroy(myActivePlayer);
            myActivePlayer = null;
        }
    }

    public void PlayerSpawn()
    {
        // Vector3.zero tells the other overload to choose a spawn point itself.
        PlayerSpawn(Vector3.zero, Quaternion.identity);
    }

    public void PlayerSpawn(Vector3 newSpawnPosition, Quaternion newSpawnRotation)
    {
        // Destroy active player before spawn new
        DestroyActivePlayer();

        // Grab variables needed for spawning new player
        playerModelId = PlayerPrefs.GetInt(ArmoryManager.characterPrefsKey, 0);

        if (playerPrefab == null)
        {
            playerPrefab = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Character, playerModelId).prefab;
        }

        if (playerPrefab == null)
        {
            Debug.LogError("<Color=Red><b>Missing</b></Color> playerPrefab Reference. Please set it up in GameObject 'Game Manager'", this);

            return;
        }
   
        if (myActivePlayer == null)
        {
            Vector3 newPosition;
            Quaternion newRotation;

            // A requested position of exactly Vector3.zero counts as no position, so
            // GetSpawnTransform picks one by mode and team.
            if (newSpawnPosition == Vector3.zero)
            {
                Transform newSpawnPositionTransform = GetSpawnTransform();

                newPosition = newSpawnPositionTransform.position;
                newRotation = newSpawnPositionTransform.rotation;
            }
            else
            {
                newPosition = newSpawnPosition;
                newRotation = newSpawnRotation;
            }

            myActivePlayer = PhotonNetwork.Instantiate(playerPrefab.name, newPosition, newRotation, 0);

            Ai newAi = myActivePlayer.GetComponent<Ai>();

            // Ai is enabled only in the demo and PlayerController only outside it, so the menu
            // avatar plays by itself.
            if (newAi != null)
            {
                newAi.enabled = demo;
            }

            ownerPlayerController = myActivePlayer.GetComponent<PlayerController>();
            if (ownerPlayerController != null)
            {
                ownerPlayerController.enabled = !demo;
            }

            NetworkAgent myNetworkAgent = myActivePlayer.GetComponent<NetworkAgent>();
            // Tags the avatar with this player's id and team for the network.
            myNetworkAgent.SetCharacter(playerId, teamId, 0);

            CharacterCustomizer characterCustomizer = myActivePlayer.GetComponent<CharacterCustomizer>();
            if (characterCustomizer != null)
            {
                characterCustomizer.SetCharacterMods();
            }
        }

        // Set camera to follow player position
        GameCamera.SetFollowTarget(myActivePlayer.transform, playerId);
        Radar.StartRadar(myActivePlayer.transform);

        PlayerPrefs.SetInt("TeamChanged", 0);
        PlayerPrefs.Save();
    }

    public Transform GetSpawnTransform()
    {
        // Markers that were not found earlier are searched again on each call.
        if (respawnPositions.Length == 0)
        {
            respawnPositions = GameObject.FindGameObjectsWithTag("Respawn");
        }

        if (playerSpawnPosPVE == null)
        {
            playerSpawnPosPVE = GameObject.Find("PlayerSpawnPosPVE");
        }

        if (playerSpawnPosAssault_1 == null)
        {
            playerSpawnPosAssault_1 = GameObject.Find("PlayerSpawnPosAssault1");
        }
    
        if (playerSpawnPosAssault_2 == null)
        {
            playerSpawnPosAssault_2 = GameObject.Find("PlayerSpawnPosAssault2");
        }

        Transform newSpawnPositionTransform;

        // Deathmatch always, and TeamDeathmatch when Respawn-tagged points exist, take the point
        // farthest from enemies. CoopAssault and Defence use Assault1. TeamAssault sends team 0 to
        // Assault1 and other teams to Assault2 when both markers exist. Every other case uses
        // PlayerSpawnPosPVE.
        if (gameMode == GameMode.Deathmatch || gameMode == GameMode.TeamDeathmatch && respawnPositions.Length > 0)
        {
            newSpawnPositionTransform = GetSpawnPositionPVP();
        }
        else
        {
            if((gameMode == GameMode.CoopAssault || gameMode == GameMode.Defence) && playerSpawnPosAssault_1 != null)
            {
                newSpawnPositionTransform = playerSpawnPosAssault_1.transform;
            }
            else
            {
                if(gameMode == GameMode.TeamAssault && playerSpawnPosAssault_1 != null && playerSpawnPosAssault_2 != null)
                {
                    if (TeamId == 0)
                    {
                        newSpawnPositionTransform = playerSpawnPosAssault_1.transform;
                    }
                    else
                    {
                        newSpawnPositionTransform = playerSpawnPosAssault_2.transform;
                    }
                }
                else
                {
                    newSpawnPositionTransform = playerSpawnPosPVE.transform;
                    
                }
            }
        }

        Debug.Log(gameMode);

        return newSpawnPositionTransform;
    }

    /// <summary>
    /// Enemies are player-type searchable characters on a team other than this player's. With none,
    /// a random Respawn point is returned. Otherwise the point with the greatest distance to any
    /// single enemy wins, and ties keep the earlier point. Example: enemies 5 and 20 from A and 10
    /// and 12 from B, so A wins with 20.
    /// </summary>
    Transform GetSpawnPositionPVP()
    {
        Transform newSpawnTransform = null;
        Transform respawnPositionTransform;

        float distance = 0;
        float longestDistance = 0;

        // Create enemy transform list from all charaters
        enemyTransforms.Clear();

        foreach (SearchableCharacter searchableCharacter in CharacterStats.searhableCharacters)
        {
            // If Players only
            if (searchableCharacter.searchableCharacterType != SearchableCharacter.SearchableCharacterType.Player)
            {
                continue;
            }

            // If ignoring friendlies
            if (searchableCharacter.scTeamId == teamId)
            {
                continue;
            }

            // Add to List
            enemyTransforms.Add(searchableCharacter.scTransform);
        }

        // If no enemies return random spawn
        if (enemyTransforms.Count == 0)
        {
            // Random.Range with int bounds excludes the maximum, so the index runs from 0 to
            // Length minus 1.
            newSpawnTransform = respawnPositions[Random.Range(0, respawnPositions.Length)].transform;
            return newSpawnTransform;
        }

        if (respawnPositions != null)
        {
            // Go through every Respawn position
            for (int i = 0; i < respawnPositions.Length; i++)
            {
                respawnPositionTransform = respawnPositions[i].transform;

                // Check a distance to every enemy
                for (int j = 0; j < enemyTransforms.Count; j++)
                {
                    distance = Vector3.Distance(respawnPositionTransform.position, enemyTransforms[j].position);

                    // If distance larger than previous comparison
                    if (distance > longestDistance)
                    {
                        longestDistance = distance;
                        newSpawnTransform = respawnPositionTransform;
                    }
                }
            }
        }

        return newSpawnTransform;
    }

    private void FindComponents()
    {
        playerName = PlayerPrefs.GetString("PlayerName");
        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

        // A missing or empty PlayerName preference defaults to "Player".
        if (playerName == null || playerName == string.Empty)
        {
            playerName = "Player";
        }

        if(sceneName == "menu")
        {
            demo = true;
        }
        else
        {
            demo = false;
        }
        respawnPositions = GameObject.FindGameObjectsWithTag("Respawn");

        playerSpawnPosPVE = GameObject.Find("PlayerSpawnPosPVE");

        playerSpawnPosAssault_1 = GameObject.Find("PlayerSpawnPosAssault1");
        playerSpawnPosAssault_2 = GameObject.Find("PlayerSpawnPosAssault2");

        sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        localGame = PhotonNetwork.offlineMode;

        gameManager = ObjectFinder.GetGameManager();

        // Paired with the removal in OnDestroy, so the static event stops calling a destroyed
        // spawner.
        ButtonsListener.PlayerModelChangeEvent += PlayerSpawn;
    }

    public override void OnDisconnectedFromPhoton()
    {
        if (gameManager != null)
        {
            // Tells the GameManager whether the game was local and whether the ping limit caused
            // the disconnect.
            gameManager.ExitOnDisconnect(localGame, maxPingExceeded);
        }
    }

    void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            // Only an online master client disconnects when the app is paused; Photon then gives
            // the master role to another player.
            if (PhotonNetwork.isMasterClient && !PhotonNetwork.offlineMode)
            {
                PhotonNetwork.Disconnect();
            }
        }
    }

    void OnDisable()
    {
        // Stops PingChecker, ServerPingChecker and the pending team and restore waits.
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        ButtonsListener.PlayerModelChangeEvent -= PlayerSpawn;
    }

    void OnApplicationQuit()
    {
    }

    public override void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        base.OnMasterClientSwitched(newMasterClient);

        // The new master samples its own ping, and PingChecker then starts ServerPingChecker on
        // it.
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("I am the new master client. Check my ping");

            if (!pingCheckerRunning)
            {
                StartCoroutine(PingChecker());
            }
        }
    }

    /// <summary>
    /// Hands the master role to the first listed player who is not this client; it does nothing
    /// when the player is alone.
    /// </summary>
    public void GiveAwayLC()
    {
        PhotonPlayer newMasterClient = null;
        for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
        {
            newMasterClient = PhotonNetwork.playerList[i];

            if (newMasterClient != PhotonNetwork.player)
            {
                PhotonNetwork.SetMasterClient(newMasterClient);
                break;
            }
        }
    }


    /// <summary>
    /// Averages ten one-second samples of RoundTripTime; for example, a sum of 1800 over 10 samples
    /// gives 180, which is under the 200 limit. The average is published as the "Ping" property
    /// that ServerPingChecker reads.
    /// </summary>
    IEnumerator PingChecker()
    {
        if (PhotonNetwork.offlineMode)
        {
            yield break;
        }
        
        pingCheckerRunning = true;

        int tickNum = 0;

        float summPing = 0;
        float averagePing = 0;


        float maxAllowedPing = 200;

        // Check client's ping and post it on CustomProperties
        while (tickNum < 10)
        {
            yield return new WaitForSeconds(1);

            summPing += PhotonNetwork.networkingPeer.RoundTripTime;

            tickNum += 1;
        }

        averagePing = (summPing)/(tickNum);

        // Cache player Ping
        ExitGames.Client.Photon.Hashtable setPlayerPing = new ExitGames.Client.Photon.Hashtable() { { "Ping", averagePing } };
        PhotonNetwork.player.SetCustomProperties(setPlayerPing);

        // If my Ping is over allowed Max Ping - go back to Main Menu

        if (averagePing > maxAllowedPing)
        {
            string prefKey = "PUNCloudManualRegion";

            string region = PlayerPrefs.GetString(prefKey, string.Empty);
            if (!string.IsNullOrEmpty(region))
            {
                PlayerPrefs.SetString("PUNCloudManualRegion", string.Empty);
                PlayerPrefs.Save();

                maxPingExceeded = true;
                PhotonNetwork.Disconnect();
                pingCheckerRunning = false;
                yield break;
            }
        }


        // Assign new MC if my Ping is lowest
        if (PhotonNetwork.isMasterClient)
        {
               StartCoroutine(ServerPingChecker());
        }

        pingCheckerRunning = false;
    }

    /// <summary>
    /// First waits 15 seconds (60/4), longer than PingChecker's ten-second sampling, then checks
    /// once per 60 seconds. Both waits add Time.deltaTime, so they run in scaled game time.
    /// </summary>
    IEnumerator ServerPingChecker()
    {
        float maxCdTime = 1*60;
        float cdTime = 0;

        while (cdTime < maxCdTime/4)
        {
            yield return null;
            cdTime += Time.deltaTime;
        }

        while (true)
        {
            if (PhotonNetwork.otherPlayers.Length > 0)
            {

                float myPing = 1000;

                float playerPing = 1000;


                PhotonPlayer playerReciever = null;
                PhotonPlayer lowestPingPlayer = null;

                // The lowest published ping strictly under 1000 wins, and the first in the list
                // wins a tie; a player with no Ping counts as 1000 and is never chosen. Example:
                // master 120 and another player 80, so the other player becomes master and this
                // loop ends.
                for (int i = 0; i < PhotonNetwork.playerList.Length; i++)
                {
                    playerReciever = PhotonNetwork.playerList[i]; 


                    if (playerReciever.CustomProperties["Ping"] != null)
                    {
                        // The cast holds because PingChecker stores the average as a float.
                        playerPing = (float)playerReciever.CustomProperties["Ping"];
                    }
                    else
                    {
                        playerPing = 1000;
                    }

                    if (playerPing < myPing)
                    {
                        myPing = playerPing;
                        lowestPingPlayer = playerReciever;
                    }
                }

                if (lowestPingPlayer != null)
                {
                    if (lowestPingPlayer != PhotonNetwork.player)
                    {
                        PhotonNetwork.SetMasterClient(lowestPingPlayer);

                        yield break;
                    }
                }
            }

            cdTime = 0;
            while (cdTime < maxCdTime)
            {
                yield return null;
                cdTime += Time.deltaTime;
            }
        }
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }
}
