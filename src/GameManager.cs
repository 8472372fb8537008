/*
 * Runs the in-match screen flow on top of UIManager. Awake initialises shared managers; two frames
 * after Start it reads the game mode's respawn settings and either spawns the player (offline) or
 * shows the respawn screen (online). Player deaths, received through a CharacterStats event while
 * the component is enabled, use up the offline respawn budget, end the game through the Director
 * when it runs out, or start a respawn cooldown and switch to the respawn screen a second later.
 * GameOver shows the game over screen and pays a one-time reward, and the exit and disconnect
 * paths also pay it before loading the menu. The gameOver, rewardGiven and exitPricessInitiated
 * flags keep these steps from running twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Photon;
using UnityEngine.UI;

public class GameManager : UIManager {
    public delegate void RecieveBonusEvent();
    public static event RecieveBonusEvent OnRecieveBonus;

    public delegate void RepairEvent();
    public static event RepairEvent OnRepair;

    public AudioSource bonusSource;
    public UISingleScreenBase settingsScreen;
    public GameObject timerPanel;

    /// <summary>
    /// The comparison uses the float value, but the division uses the truncated int 9999: a score
    /// of 9999 earns nothing, 10000 earns 1 and 20000 earns 2.
    /// </summary>
    float scoreToCrystalsPrice = 9999.99f;

    GameObject EventSystem;
    string notificationMessage;
    int levelRating = 0;

    
    
    int unlockBonus;
    [SerializeField]
    int singlePlayerRespawnCountMax;
    [SerializeField]
    int singlePlayerRespawnCount;
    [SerializeField]
    bool win;
    bool rewardGiven;
    bool gameOver;

    PlayerSpawner playerSpawner;
    Director director;

    float respawnCooldown;

    bool exitPricessInitiated;

    #region Public

    public bool Win {
        get {
        return win;
    }
  }
    
    public bool GameIsOver {
        get {
            return gameOver;
        }
    }

    //---------------------
    public int UnlockBonus {
        get {
            return unlockBonus;
        }
    }

    public int SinglePlayerRespawnCount {
        get {
            return singlePlayerRespawnCount;
        }
    }



    //=============================================
    void Awake() {

        Application.targetFrameRate = 60;

        // Done in Awake, which Unity runs before any Start in the scene, so Start methods find
        // these managers initialised.
        LocalisationManager.Initialise();
        CurrencyExpManager.Initialise();
        ScoreManager.Initialise();
        
        ObjectFinder.Initialise();

    }


    //=============================================
    void Start() {

        EventSystem = GameObject.Find("EventSystem");
        EventSystem.gameObject.SetActive(false);
        EventSystem.gameObject.SetActive(true);

        FindComponents();

        ShowSettingsScreen(false);

        StartCoroutine(StartUI());
    }

    IEnumerator StartUI() {
        yield return null;
        yield return null;

        GetGameData();

        // Offline play spawns the player at once, while online play always opens on the respawn
        // screen.
        if (PhotonNetwork.offlineMode) { // local play
            playerSpawner.PlayerSpawn();

            ChangeMode(UIScreen.UIScreenType.GameMainUI);

        } else { // online play
            Director director = ObjectFinder.GetDirector();
            // Both branches show the respawn screen, but a zero cooldown is started only when the
            // match is not already over.
            if (director != null && director.GameOver) {
                ChangeMode(UIScreen.UIScreenType.GameRespawnUI);
                yield break;
            } else {
                ChangeMode(UIScreen.UIScreenType.GameRespawnUI);
                ObjectFinder.GetUIGameTimers().StartRespawnCooldown(0);
            }
        }
    }

    //=============================================
    public void ShowSettingsScreen (bool activate) {

        if (settingsScreen == null)
            return;

        if (activate) {
            settingsScreen.Localize();
            settingsScreen.ActivateScreen();
        } else {
            settingsScreen.DeactivateScreen();
        }

    }

    
    protected override void FindComponents() {
        base.FindComponents();
        playerSpawner = ObjectFinder.GetPlayerSpawner();
    }
    
    
    
    #endregion
    
    
    //===============
    void OnEnable() {
        // Subscribing on enable and unsubscribing on disable keeps a disabled manager from
        // handling deaths.
        EventsSubscribe();
    }



    void OnDisable() {
        StopAllCoroutines();
        EventsUnSubscribe();
    }






    #region Process handlers
    
    //=============================================
    // =============================================
    public void RespawnPlayer() {
        playerSpawner.PlayerSpawn();


        ChangeMode(UIScreen.UIScreenType.GameMainUI);
    }


    // =============================================
    public void RespawnPlayerPVP() {
        playerSpawner.PlayerSpawn();

        ChangeMode(UIScreen.UIScreenType.GameMainUI);
    }


    void PlayerDestroyedProcession() {

        if (gameOver)
            return;

        // With a budget of 3, the third death brings the count to 0, so the Director is told the
        // game is lost and no respawn cooldown starts.
        if(singlePlayerRespawnCountMax > 0) {
            singlePlayerRespawnCount--;
            if(singlePlayerRespawnCount <= 0) {
                director.SendGameOverPRC(false, PlayerSpawner.TeamId);
                return;
            }
        }

        ObjectFinder.GetUIGameTimers().StartRespawnCooldown(respawnCooldown);

        StartCoroutine(ChangeModeWithDelay(UIScreen.UIScreenType.GameRespawnUI));
    }





    IEnumerator ChangeModeWithDelay(UIScreen.UIScreenType targetType) {
        // Real time since startup is not affected by Time.timeScale, so the one-second delay still
        // ends while the game is paused or slowed.
        float waitEndTime = Time.realtimeSinceStartup + 1f;
        while(Time.realtimeSinceStartup <= waitEndTime) {
            yield return null;
        }
        // The game may end during the delay, and then the respawn screen must not replace the game
        // over screen.
        if (!gameOver)
            this.ChangeMode(targetType);

    }
    

    //=============================================
    public void BonusSoundPlay() {

        if (SettingsManager.enableSounds && bonusSource != null)
            bonusSource.Play();
    }



    //=============================================
    public void GetCurrency(int currencyCount) {
        CurrencyExpManager.ChangeCurrencyCount(currencyCount);

        if (currencyCount > 0)
            ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.BonusBlue);

    }

    #endregion




    #region Game Over Processors

    //=============================================
    public void GameOver(bool _win) {
        if (gameOver)
            return;

        // Once win is true it stays true, so a win set earlier by NewWaweHandler is not cleared by
        // GameOver(false).
        if (!win)
            win = _win;

        ChangeMode(UIScreen.UIScreenType.GameOverUI);

        // Runs before gameOver is set; RecieveReward has its own guard, so the reward is paid only
        // once on any path.
        RecieveReward();

        gameOver = true;
    }



    void RecieveReward() {
        if (rewardGiven)
            return;

        int reward = 0;

        int currentScore = ScoreManager.GetScore();
        if (currentScore >= scoreToCrystalsPrice) {
            reward = currentScore / (int)scoreToCrystalsPrice;

        }

        // Mission currency is added only for wins outside Deathmatch and Training.
        if (win && PlayerSpawner.MyGameMode != PlayerSpawner.GameMode.Deathmatch && PlayerSpawner.MyGameMode != PlayerSpawner.GameMode.Training) {
            reward += MissionDataContainer.GetMissionData().currencyReward;
        }

        if (reward > 0)
            CurrencyExpManager.ChangeCurrencyCount(reward);

        rewardGiven = true;

    }




    void SaveScoreInCloud() {

        // Nothing is reported unless the local user is signed in; each report logs its own success
        // or failure.
        if (Social.Active.localUser.authenticated) {
            Social.ReportScore(ScoreManager.GetScore(), "YOUR_LEADERBOARD_ID", success => {
                if (success) {
                    Debug.Log("report scene score success");
                } else {
                    Debug.Log("fail to report scene score");
                }

            });

            Social.ReportScore(ScoreManager.GetScore(), getLeaderboard(), success => {
                if (success) {
                    Debug.Log("report global score success");
                } else {
                    Debug.Log("fail to report global score");
                }

            });
        }
    }

    #endregion

    


    //********************************************************************
    public void NewWaweHandler(int waveNum, int maxWaveNum, bool bossWave) {

        // The win is flagged when the wave after the last one begins: with 10 waves, wave 11 sets
        // it. A maximum of 0 never sets it.
        if (maxWaveNum > 0 && waveNum == maxWaveNum + 1) {
            win = true;
        }
    }


    //-----------------------
  // Update is called once per frame
    void Update() {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape opens the pause screen from the main UI and returns to the main UI from any
            // other screen except game over and respawn.
            if (activeUiScreen.screenType  == UIScreen.UIScreenType.GameMainUI) {
                ChangeMode(UIScreen.UIScreenType.GamePauseUI);
            } else if (activeUiScreen.screenType != UIScreen.UIScreenType.GameOverUI && activeUiScreen.screenType != UIScreen.UIScreenType.GameRespawnUI) {
                // The game over and respawn screens stay until the match moves on.
                ChangeMode(UIScreen.UIScreenType.GameMainUI);
            }
        }

    }


    #region Reload

    //=============================================
    public void ReloadScene() {

        playerSpawner.RestartGame();
    }

    #endregion



    protected void GetGameData() {
        GameModeData data = SceneLoader.GetGameModeData(PlayerSpawner.MyGameMode);
        respawnCooldown = data.respawnCooldown;
        singlePlayerRespawnCountMax = data.singlePlayerRespawnCount;

        // Online matches do not count respawns, so a death there never ends the game through this
        // budget.
        if(!PhotonNetwork.offlineMode)
            singlePlayerRespawnCountMax = 0;

        singlePlayerRespawnCount = singlePlayerRespawnCountMax;

        director = ObjectFinder.GetDirector();
    }





    //=================================
    void EventsSubscribe() {
        CharacterStats.OnPlayerDestroyed += PlayerDestroyedProcession;
    }



    void EventsUnSubscribe() {
        CharacterStats.OnPlayerDestroyed -= PlayerDestroyedProcession;
    }



    


    //=============================================
    public void ExitOnDisconnect(bool localGame, bool maxPingExceeded) {
        if (exitPricessInitiated)
            return;
        
        // A finished game has already been paid through GameOver, so only an unfinished one is
        // paid here.
        if (!gameOver)
            RecieveReward();

        if (!localGame) {
            Debug.LogError("Disconnected, show notification on menu start");


            if (maxPingExceeded) {
                // Stores 2 when the ping limit was exceeded and 1 otherwise, only for online
                // games.
                PlayerPrefs.SetInt("DisconnectedMsg", 2);
            } else {
                PlayerPrefs.SetInt("DisconnectedMsg", 1);
            }
            PlayerPrefs.Save();
        }

        SceneLoader.LoadLevel("menu", null);
    }



    //=============================================
    public void exit() {
        // Set before leaving the room, so a later ExitOnDisconnect call returns at once and does
        // not pay or load the menu again.
        exitPricessInitiated = true;

        RecieveReward();

        ObjectFinder.GetDirector().SetLevelRating(false);

        // Offline play has no room to leave, so it goes straight to loading the menu.
        if (!PhotonNetwork.offlineMode) {

            PhotonNetwork.LeaveRoom();
            PhotonNetwork.Disconnect();
        }

        SceneLoader.LoadLevel("menu", null);
    }

}
