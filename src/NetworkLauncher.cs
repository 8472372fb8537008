/*
 * Drives the multiplayer menu's Photon connection: connecting with a random user id, creating
 * rooms, joining a random or a chosen room, and reacting to Photon callbacks by updating the
 * status panel and feedback text. Rooms carry custom properties for game name, network version,
 * password, display name, map, mode and difficulty. Both random joins and the version check
 * compare against this client's networkVersion. That version drops to "0" when the ping or TCP
 * route check fails or a NetworkPort preference is stored, which keeps such clients apart from
 * rooms made with the normal version.
 */
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class NetworkLauncher : Photon.PunBehaviour
{
    #region Variables    

    [Tooltip("Password check panel")]
    public MultiplayerUIPasswordCheck multiplayerUIPasswordCheck;

    [Tooltip("Server is newer info panel")]
    public UISingleScreenBase serverIsNewerInfoPanel;

    [Tooltip("Server is older info panel")]
    public UISingleScreenBase serverIsOlderInfoPanel;

    [Tooltip("Connection information panel")]
    public GameObject connectingStatusPanel;

    [Tooltip("The Ui Text to inform the user about the connection progress")]
    public Text feedbackText;

    [Tooltip("Game name")]
    string gameName = "tpsgame";
    public string GameName { get { return gameName; } }
    [Tooltip("Version name")]
    string networkVersion = "8";

    [Tooltip("The maximum number of players per room")]
    public byte maxPlayersPerRoom = 4;

    /// <summary>
    /// This string is the game version handed to Photon when connecting; it is separate from
    /// networkVersion, which is matched through room properties instead.
    /// </summary>
    string _gameVersion = "1";

    private string serverSceneName;

    [SerializeField]
    private string selectedRoomName;
    public string SelectedRoomName
    {
        get { return selectedRoomName; }
        set { selectedRoomName = value; }
    }
    [SerializeField]
    private string selectedRoomPassword;
    [SerializeField]
    private string selectedRoomVersion;

    public string NetworkVersion
    {
        get { return networkVersion; }
        set { networkVersion = value; }
    }

    ServerListUI serverListUi;

    bool isConnecting;

    #endregion
    #region Methods    

    void Awake()
    {
        PhotonNetwork.logLevel = PhotonLogLevel.ErrorsOnly;
        // With scene sync on, clients that join later load the scene the master client loaded
        // through PhotonNetwork.LoadLevel.
        PhotonNetwork.automaticallySyncScene = true;

        serverListUi = GetComponent<ServerListUI>();

        // A failed ping check stores port 27015 and sets the version to "0"; on later launches the
        // next check sees that stored port, so the lowered version stays until the preference is
        // removed.
        if (!PingChecker.CheckPing())
        {
            PlayerPrefs.SetInt("NetworkPort", 27015);
            PlayerPrefs.Save();
            networkVersion = "0";
        }
        
        if (PlayerPrefs.GetInt("NetworkPort",0)>0)
        {
            networkVersion = "0";
        }
        // All four panels start hidden; the connect, create and join paths show the connecting
        // panel, and JoinRoom opens the version and password screens.
        multiplayerUIPasswordCheck.gameObject.SetActive(false);
        connectingStatusPanel.gameObject.SetActive(false);
        serverIsNewerInfoPanel.gameObject.SetActive(false);
        serverIsOlderInfoPanel.gameObject.SetActive(false);
    }
        
    public void SelectRoom(string roomVersion,string roomName, string roomPassword)
    {
        selectedRoomVersion = roomVersion;
        selectedRoomName = roomName;
        selectedRoomPassword = roomPassword;
    }    
    /// <summary>
    /// JoinRoom parses selectedRoomVersion as an int, so a room has to be selected again after this
    /// before JoinRoom is called.
    /// </summary>
    public void ResetRoomSelection()
    {
        selectedRoomVersion = null;
        selectedRoomName = null;
        selectedRoomPassword = null;
    }

    public void Connect()
    {
        // A random seven-digit number becomes the Photon user id, so each connection gets an id
        // without any account.
        string fakeName = UnityEngine.Random.Range(1000000, 9999999).ToString();
        PhotonNetwork.AuthValues = new AuthenticationValues(fakeName);

        Debug.Log("Connect! " + PhotonNetwork.connected);

        
        feedbackText.text = string.Empty;
        isConnecting = true;
        LocalisationManager.Initialise(connectingStatusPanel);

        if (!DNSChecker.CheckTCPRoute())
        {
            networkVersion = "0";
        }

        if (PhotonNetwork.connected)
        {
            LogFeedback("Connected");
            connectingStatusPanel.SetActive(false);
        }
        else
        {
            LogFeedback("Connecting...");
            connectingStatusPanel.SetActive(true);

            const string PUNCloudRegionPrefsKey = "PUNCloudManualRegion";
            // A region stored under this key in PlayerPrefs overrides automatic region choice; an
            // empty or missing value falls back to the project's Photon settings.
            string punCloudRegion = PlayerPrefs.GetString(PUNCloudRegionPrefsKey, string.Empty);
            // connect to the manually chosen region (if one was chosen)
            if (!string.IsNullOrEmpty(punCloudRegion))
            {
                // Connect via given region
                var region = Region.Parse(punCloudRegion);
                Debug.Log("Connect to Manually chosen region: "+ region);
                PhotonNetwork.ConnectToRegion(region, _gameVersion);
            }
            else
            {
                // Connect via default setting
                Debug.Log("Connect to Automatically chosen region");
                PhotonNetwork.ConnectUsingSettings(_gameVersion);
            }
        }
    }

    public void JoinRandom()
    {
        isConnecting = true;
        // Find a room with certain settings (max players, etc)
        if (PhotonNetwork.connected)
        {
            ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "game", gameName }, { "version",networkVersion }, { "pass", string.Empty } }; //empty string because can be  that the actual host has a password

            // An expected max players of 0 leaves player count out of the match, and these
            // properties match only rooms of this game and version that have an empty password.
            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, 0);
        }
        else
        {
            LogFeedback("Connecting...");
            connectingStatusPanel.SetActive(true);
            // Same not-connected path as Connect's default branch, but without the manual region
            // preference.
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
        }
    }

    void OnPhotonRandomJoinFailed()
    {
        Debug.Log("OnPhotonRandomJoinFailed");
    }

    public void CreateRoom(int maxPlayers, string serverPassword, string serverName, string sceneName, string mode, string diff)
    {
        isConnecting = true;
        if (PhotonNetwork.connected)
        {
            // Only keys named here are sent to the lobby, where room listings and random
            // matchmaking can see them.
            RoomOptions options = new RoomOptions(){ CustomRoomPropertiesForLobby = new string[] { "game", "version", "pass", "name", "map", "mode", "diff", }};
            options.CustomRoomProperties = new ExitGames.Client.Photon.Hashtable() { { "game", gameName }, { "version", networkVersion }, { "pass", serverPassword }, { "name", serverName }, { "map", sceneName }, { "mode", mode }, { "diff", diff } };
            options.IsVisible = true;
            // Convert.ToByte throws an OverflowException for values outside 0 to 255.
            options.MaxPlayers = System.Convert.ToByte(maxPlayers);

            Debug.Log("Create new room. Settings: " + " game: " + gameName + " version: " + networkVersion + " name: " + serverName + " scene name: " + sceneName + " mode: " + mode + " diff: " + diff);

            // A null name lets the Photon server give the room a unique name.
            PhotonNetwork.CreateRoom(null, options, null);
        }
        else
        {
            LogFeedback("Connecting...");
            connectingStatusPanel.SetActive(true);
            PhotonNetwork.ConnectUsingSettings(_gameVersion);
        }
    }

    public void JoinRoom()
    {
        // Versions are compared as integers: with client version "8", a room at "9" shows the
        // newer-server screen, a room at "7" shows the older-server screen, and only an equal
        // version goes on to the password step. int.Parse throws if either string is not a number.
        int roomVersion = int.Parse(selectedRoomVersion);
        int clientVersion = int.Parse(networkVersion);
        if (roomVersion > clientVersion)
        {
            serverIsNewerInfoPanel.Localize();
            serverIsNewerInfoPanel.ActivateScreen();
        }
        else if(roomVersion<clientVersion)
        {
            serverIsOlderInfoPanel.Localize();
            serverIsOlderInfoPanel.ActivateScreen();   
        }
        else
        {
            if (string.IsNullOrEmpty(selectedRoomPassword))
            {               
                JoinRoom(selectedRoomName);
            }
            else
            {
                multiplayerUIPasswordCheck.Localize();
                multiplayerUIPasswordCheck.ActivateScreen();                
                // The password screen receives the expected password; JoinRoomWithPassword is then
                // the call that joins the stored room.
                multiplayerUIPasswordCheck.SetPassword(selectedRoomPassword);
            }
        }
    }

    public void JoinRoomWithPassword()
    {        
        JoinRoom(selectedRoomName);
    }
    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    void LogFeedback(string message)
    {
        // we do not assume there is a feedbackText defined.
        if (feedbackText == null)
        {
            return;
        }
        feedbackText.text = message;
    }
    public override void OnConnectedToMaster()
    {
        Debug.Log("Region:" + PhotonNetwork.networkingPeer.CloudRegion);
        // Reacts only when this client asked to connect; no join is issued here.
        if (isConnecting == true)
        {
            LogFeedback("OnConnectedToMaster: Next -> try to Join Random Room");
            Debug.Log("DemoAnimator/Launcher: OnConnectedToMaster() was called by PUN. Now this client is connected and could join a room.\n Calling: PhotonNetwork.JoinRandomRoom(); Operation will fail if no room found");            
            connectingStatusPanel.SetActive(false);            
        }
    }
    public override void OnJoinedLobby()
    {
        base.OnJoinedLobby();        
        connectingStatusPanel.SetActive(false);
    }
    public override void OnReceivedRoomListUpdate()
    {
        serverListUi.PopulateServerList();
    }
    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        LogFeedback("<Color=Red>OnPhotonRandomJoinFailed</Color>: Next -> Create a new Room");
        Debug.Log("DemoAnimator/Launcher:OnPhotonRandomJoinFailed() was called by PUN. No random room available, so we create one.\nCalling: PhotonNetwork.CreateRoom(null, new RoomOptions() {maxPlayers = 4}, null);");
    }
    public override void OnDisconnectedFromPhoton()
    {
        LogFeedback("<Color=Red>OnDisconnectedFromPhoton</Color>");
        Debug.LogError("<Color=Red>Disconnected</Color>");
        connectingStatusPanel.SetActive(false);
        // Clearing the flag stops a later master connection from being handled as one this client
        // requested.
        isConnecting = false;
    }
    public void OnConnectionFail()
    {
        Debug.LogError("<Color=Red>OnConnectionFail</Color>");
    }
    public void OnFailedToConnectToPhoton()
    {
        Debug.LogError("<Color=Red>OnFailedToConnectToPhoton</Color>");
    }

    public override void OnJoinedRoom()
    {
        LogFeedback("<Color=Green>OnJoinedRoom</Color> with " + PhotonNetwork.room.PlayerCount + " Player(s)");

        // Only the first player in an online room loads the map. The "map" property holds a scene
        // id, which SceneLoader resolves to a scene name, and later players follow through scene
        // sync.
        if (PhotonNetwork.room.PlayerCount == 1 && !PhotonNetwork.offlineMode)
        {
            string serverSceneid = PhotonNetwork.room.CustomProperties["map"].ToString();
            serverSceneName = SceneLoader.GetSceneData(serverSceneid).sceneName;
            PhotonNetwork.LoadLevel(serverSceneName);
        }
    }
    #endregion
}
