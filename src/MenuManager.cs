using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization;

/// <summary>
/// Manager for UI in menu scene.
/// It controls UI elements activity, toggles between UI screens.
/// </summary>
public class MenuManager : UIManager
{
    public GameObject backButton;

    // default state if menu activate
    public string startState = "menu";

    // literally "&G}" means "initial loading"
    static public string MidState
    {
        get
        {
            return "&G}";
        }
    }

    // returns "}6z"
    static public string EndState
    {
        get
        {
            return "}6z";
        }
    }

    public UISingleScreenBase disconnectedNotificationScreen;
    public UISingleScreenBase disconnectedPingNotificationScreen;
    public UISingleScreenBase loginGooglePlayScreen;

    public UISingleScreenBase getCrystalsScreen;
    public UISingleScreenBase playerStatsScreen;

    // mobile back button controller
    protected GameObject EventSystem;

    protected int _levelsUnlocked;
    protected int targetUnlocked;
    protected int currentModelPrice;
    protected UISingleScreenBase activeSingleScreen;
    protected AdManager adManager;

    // first initialization, subscribing to events. Global variables setup is very BAD!!!
    void Awake()
    {
        // force setup 60 FPS for mobile 
        Application.targetFrameRate = 60;

        // Initialize currency and experience 
        CurrencyExpManager.Initialise();

        // Initialize Google Play Service by singleton call
        GooglePGSHelper.Initialise();

        // Initialize local after RebuildLocaleList is set up, calling manually
        LocalisationManager.Initialise();

        // Initialise and cashing static link to the objects on game scene
        ObjectFinder.Initialise();

        // moved from start, may be should delete start and all here in awake
        FindComponents();

        //Initialize content for first run
        UnlockStartContent();

        // Fix up sometimes for touch unresponsive
        EventSystem.gameObject.SetActive(false);
        // Toggling the EventSystem off and on resets its state, which fixes touch input that
        // sometimes stops responding.
        EventSystem.gameObject.SetActive(true);

        // Runs after FindComponents so the notification screens can be localised before they are
        // shown.
        CheckDisconectedMessage();
    }

    // Use this for initialization
    void Start()
    {
        // Force menu manager start with default settings
        Time.timeScale = 1;

        // Force camera position to default position
        GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultCenter);

        // Start default low level UI activation
        StartCoroutine(StartUI());
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.cyteno.tpsgame");
    }

    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
    }

    /// <summary>
    /// A disconnect reason is stored in PlayerPrefs and shown once on the next menu load: 1 for too
    /// many API calls, 2 for ping.
    /// </summary>
    private void CheckDisconectedMessage()
    {
        int valueMsgType = PlayerPrefs.GetInt("DisconnectedMsg", 0);

        if (valueMsgType > 0)
        {
            // to many api calls
            if (valueMsgType == 1)
            {
                if (disconnectedNotificationScreen != null)
                {
                    LocalisationManager.Initialise(disconnectedNotificationScreen.gameObject);
                    disconnectedNotificationScreen.ActivateScreen();
                }
            }
            else
            // disconnect by ping
            if (valueMsgType == 2)
            {
                if (disconnectedPingNotificationScreen != null)
                {
                    LocalisationManager.Initialise(disconnectedPingNotificationScreen.gameObject);
                    disconnectedPingNotificationScreen.ActivateScreen();
                }
            }

            // clear msg if and shutdown next time, or may count
            PlayerPrefs.SetInt("DisconnectedMsg", 0);
            PlayerPrefs.Save();
        }
    }

    // called by the button
    // show screen without animation
    public void ShowGetCrystalsScreen()
    {
        // case when addition show called
        if (getCrystalsScreen != null && !getCrystalsScreen.ScreenActivated)
        {
            // case if opened additional screen, deactivate it
            if (activeSingleScreen != null && activeSingleScreen.ScreenActivated)
            {
                activeSingleScreen.DeactivateScreen();
            }

            LocalisationManager.Initialise(getCrystalsScreen.gameObject);

            activeSingleScreen = getCrystalsScreen.ActivateScreen();
        }

        CheckBackButtonStatus();
    }

    // called by the button
    // show screen without animation
    public void ShowPlayerStatsScreen()
    {
        // case when addition show called
        if (playerStatsScreen != null && !playerStatsScreen.ScreenActivated)
        {
            // case if opened additional screen, deactivate it
            if (activeSingleScreen != null && activeSingleScreen.ScreenActivated)
            {
                activeSingleScreen.DeactivateScreen();
            }

            LocalisationManager.Initialise(playerStatsScreen.gameObject);

            activeSingleScreen = playerStatsScreen.ActivateScreen();
        }

        CheckBackButtonStatus();
    }



    // called from UIScreenMsgNotification
    public void ShowLoginScreen(bool show)
    {
        // login disabled
        if (loginGooglePlayScreen == null)
        {
            return;
        }

        // Any call other than a show request for a hidden screen closes the login screen and
        // clears activeSingleScreen.
        if (show && !loginGooglePlayScreen.ScreenActivated)
        {
            LocalisationManager.Initialise(loginGooglePlayScreen.gameObject);

            activeSingleScreen = loginGooglePlayScreen.ActivateScreen();
        }
        else
        {
            loginGooglePlayScreen.DeactivateScreen();

            activeSingleScreen = null;
        }
    }

    // called by the button
    public void ShowAd(string type)
    {
        adManager.ShowVideoAds();
    }

    protected IEnumerator ShowFlashEffect(Image image)
    {
        CanvasGroup canvasGroup = image.GetComponent<CanvasGroup>();

        float showTime = 0.0f;
        float maxShowTime = 1.0f;

        while (showTime < maxShowTime)
        {
            canvasGroup.alpha = (maxShowTime - showTime) / maxShowTime;
            showTime += Time.deltaTime;
            yield return null;
        }


    }

    // called from ProfileAndValutaManager
    public override void ShowSignInButton(bool show)
    {
        for (int i = 0; i < uiScreens.Length; i++)
        {
            if (uiScreens[i].screenType == UIScreen.UIScreenType.MenuSettingsUI)
            {
                uiScreens[i].GetComponent<UIScreenSettings>().ShowSignInButton(show);
                break;
            }
        }
    }

    // called by event from CrystalsManager on crystals update
    public void ShowNotification(int changeCount)
    {
        // activate notification screen for crystals
        if (changeCount > 0)
        {
            // be sure only back logic trigger that screen activation
            GoBack();
        }
    }

    /// <summary>
    /// Waits two frames so screens that need data synchronised first can draw before the main menu
    /// is selected.
    /// </summary>
    private IEnumerator StartUI()
    {
        // waiting one frame for UI initialization
        yield return null;
        // hack for some UI's screens that require sync data for drawing
        yield return null;

        ChangeMode(UIScreen.UIScreenType.MenuMainUI);
    }

    public void exit()
    {
        PlayerPrefs.SetInt("GetSplash", 1);
        PlayerPrefs.Save();
        Application.Quit();
    }

    public void videoAdSuccess()
    {
        // reward for success ad view
        CurrencyExpManager.ChangeCurrencyCount(1);
    }

    public void videoAdFail()
    {
        ChangeMode(UIScreen.UIScreenType.GameNoAdUI);
    }

    public void videoAdSkipped()
    {
        ChangeMode(UIScreen.UIScreenType.Previous);
    }

    public void Share()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string text = LanguageManager.Instance.GetTextValue("ShareMessageText");

            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            intentObject.Call<AndroidJavaObject>("setType", "text/plain");

            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "SUBJECT");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), text);

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentObject);
        }
    }

    public override void ShowLeaderboard()
    {
        if (UnityEngine.Social.Active.localUser.authenticated)
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }
        else
        {
            // The flag tells the login flow to open the leaderboard once sign-in succeeds.
            GooglePGSHelper.ShowLeaderboardAfterLogin = true;

            ShowLoginScreen(true);
        }
    }

    public void SaveGameInCloud()
    {
        // if already logged in, start synchronise saves
        if (Social.Active.localUser.authenticated)
        {
            GooglePGSHelper.CloudSynchronise();

            // need back to menu for save settings
            ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        }
        else
        {
            // variable for skip cloud manual synchronization settings
            GooglePGSHelper.SaveAfterLogin = true;

            // show google login popup
            ShowLoginScreen(true);
        }
    }

    public void ShowGPLoginDialog()
    {
        ShowLoginScreen(true);
    }

    // unlock openers
    private void UnlockStartContent()
    {
        // unlock first mission on map if it not unlocked yet
        if (PlayerPrefs.GetInt("game_level" + 19, 0) == 0)// 20_setup
        {
            PlayerPrefs.SetInt("game_level" + 19, 1);
        }

        if (PlayerPrefs.GetInt("game_level" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("game_level" + 0, 1);
        }

        // player charater model official
        if (PlayerPrefs.GetInt("PlayerModelUnlocked_" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("PlayerModelUnlocked_" + 0, 1);
        }

        // player charater model unofficial
        if (PlayerPrefs.GetInt("PlayerModelUnlocked_" + 1, 0) == 0)
        {
            PlayerPrefs.SetInt("PlayerModelUnlocked_" + 1, 1);
        }
		
		// drone model initial
		if (PlayerPrefs.GetInt("DroneModelUnlocked_" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("DroneModelUnlocked_" + 0, 1);
        }
        
        // weapon IDSF 1
        if (PlayerPrefs.GetInt("WeapUnl_" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("WeapUnl_" + 0, 1);
        }

        // weapon DE43K 1
        if (PlayerPrefs.GetInt("WeapUnl_" + 20, 0) == 0)
        {
            PlayerPrefs.SetInt("WeapUnl_" + 20, 1);
        }

        // weapon M16 1
        if (PlayerPrefs.GetInt("WeapUnl_" + 30, 0) == 0)
        {
            PlayerPrefs.SetInt("WeapUnl_" + 30, 1);
        }
        
        // material IDSF 1
        if (PlayerPrefs.GetInt("MatUnl_" + 0, 0) == 0)
        {
            PlayerPrefs.SetInt("MatUnl_" + 0, 1);
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Called by button in UI, trigger closing opened external screen in logic like back button
    /// </summary>
    public void GoBack()
    {
        // case when opened additional screen, deactivate it, no one is activate in that moment
        if (activeSingleScreen != null && activeSingleScreen.ScreenActivated)
        {
            activeSingleScreen.DeactivateScreen();
            activeSingleScreen = null;
            CheckBackButtonStatus();            
            return;
        }

        // case for back from menu screens
        if (activeUiScreen.screenType == UIScreen.UIScreenType.MenuLevelSelectUI ||
            activeUiScreen.screenType == UIScreen.UIScreenType.MenuSettingsUI ||
            activeUiScreen.screenType == UIScreen.UIScreenType.MenuSupportUI)
        {
            ChangeMode(UIScreen.UIScreenType.Previous);
            return;
        }


        // case for back from shop
        if (activeUiScreen.screenType == UIScreen.UIScreenType.MenuArmoryUI)
        {
            // case for back button from Armory
            if (ObjectFinder.GetArmorymanager().ActiveItemType == ArmoryManager.ItemType.Armory)
            {
                ChangeMode(UIScreen.UIScreenType.Previous);
                // trigger back to position
                GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultCenter);
            }
            // case for back button from shops
            else
            {
                ObjectFinder.GetArmorymanager().CloseShop();
            }
            return;
        }

        // case for back from multiplayer
        if (activeUiScreen.screenType == UIScreen.UIScreenType.MenuMultiplayerUI)
        {
            ObjectFinder.GetMultiplayerUIManager().ActivateMainMultiplayerScreen();
            return;
        }
    }

    public override void CheckBackButtonStatus()
    {
        base.CheckBackButtonStatus();

        if (backButton == null)
        {
            return;
        }

        // The back button is hidden only on the main menu when no single screen is open.
        if (activeUiScreen.screenType == UIScreen.UIScreenType.MenuMainUI &&
            activeSingleScreen == null)
        {
            backButton.SetActive(false);
        }
        else
        {
            backButton.SetActive(true);
        }
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled menu from receiving
    /// ad or crystal events.
    /// </summary>
    void OnEnable()
    {
        // subscribe for ad events complete 
        eventsSubscribe();
        
    }

    void OnDisable()
    {
        eventsUnSubscribe();

        StopAllCoroutines();
    }

    void eventsSubscribe()
    {
        AdManager.onVideoAdShowFinished += videoAdSuccess;
        CurrencyExpManager.OnChangeCrystalsCount += ShowNotification;
    }

    void eventsUnSubscribe()
    {
        AdManager.onVideoAdShowFinished -= videoAdSuccess;
        CurrencyExpManager.OnChangeCrystalsCount -= ShowNotification;
    }

	void Update()
    {
        // backward compatibility with Android app controls
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
    }

    public void OnApplicationPause(bool paused)
    {
        // Sets the same flag as exit; it is not saved here.
        PlayerPrefs.SetInt("GetSplash", 1);
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        // backward compatibility with Android app controls
        EventSystem = GameObject.Find("EventSystem");
        adManager = FindObjectOfType<AdManager>();

        // chache component
        clickSource = transform.GetComponent<AudioSource>();
    }
}
