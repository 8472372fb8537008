/*
 * Switches between the UIScreen children of this object. ChangeMode finds the screen with the
 * requested type, deactivates every other screen unless the target is an overlay, and activates
 * the target. It also records the screen left behind so a later Previous request can return there,
 * and screens flagged defaultAfterActivation become the new default. ActivateScreen and
 * DeactivateScreen toggle one screen without touching that history. Subclasses fill uiScreens
 * through FindComponents and override the empty virtual hooks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour {

	public AudioSource clickSource;

    /// <summary>
    /// Filled only by FindComponents; ChangeMode, ActivateScreen and DeactivateScreen all loop over
    /// it.
    /// </summary>
    protected UIScreen[] uiScreens;
	/// <summary>
	/// Also serves as ChangeMode's loop variable, so after a search with no match it holds the last
	/// screen in uiScreens.
	/// </summary>
	protected UIScreen activeUiScreen;
	/// <summary>
	/// Scratch reference for ActivateScreen and DeactivateScreen, so they leave activeUiScreen
	/// alone.
	/// </summary>
	protected UIScreen activeUiScreenTemp;

	//visible and selectable game elements:
	public UIScreen.UIScreenType defaultScreen;
	/// <summary>
	/// Screen to return to on a Previous request; it is set on each change that is not a Previous
	/// request.
	/// </summary>
	protected UIScreen.UIScreenType previousScreen;

	protected PlayerSpawner.GameMode gameMode;

    public PlayerSpawner.GameMode GameMode {
        get {
            return gameMode;
        }

        set {
            gameMode = value;
        }
    }

    public virtual void ChangeMode(UIScreen.UIScreenType targetScreen) {
        // If we are requested to change to the already active mode, then return
        if (activeUiScreen != null) {
            if (targetScreen == activeUiScreen.screenType) {
                return;
            }
        }

        // Handle previous mode request
        if (targetScreen == UIScreen.UIScreenType.Previous) {
            // After MenuMainUI then MenuSettingsUI, Previous maps back to MenuMainUI. If the
            // remembered screen is the one already showing, the default screen is used instead.
            targetScreen = previousScreen;
            if (previousScreen == activeUiScreen.screenType) {
                ChangeMode(defaultScreen);
                return;
            }
        } else {
            if (activeUiScreen != null) {
                // Recorded before the loop below overwrites activeUiScreen.
                previousScreen = activeUiScreen.screenType;
            } else {
                previousScreen = defaultScreen;
            }
        }

        for (int i = 0; i < uiScreens.Length; i++) {
            activeUiScreen = uiScreens[i];
            if (activeUiScreen.screenType == targetScreen) {
                //Activate desired screen
                if (!activeUiScreen.overlayScreen) {
                    for (int j = 0; j < uiScreens.Length; j++) {
                        if (uiScreens[j] != activeUiScreen) {
                            uiScreens[j].DeactivateScreen();
                        }
                    }
                } else {

                }
                activeUiScreen.ActivateScreen();

                CheckBackButtonStatus();

                if (activeUiScreen.defaultAfterActivation) {
                    // From now on GoToDefaultScreen and the Previous fallback lead to this screen.
                    defaultScreen = activeUiScreen.screenType;
                }

                return;
            }
        }
    }

    public void GoToDefaultScreen() {
        ChangeMode(defaultScreen);
    }

	public virtual void DeactivateScreen(UIScreen.UIScreenType targetScreen) {
        // Only the first screen with the given type is affected.
        for (int i = 0; i < uiScreens.Length; i++) {
            activeUiScreenTemp = uiScreens[i];
			if (activeUiScreenTemp.screenType == targetScreen) {
				activeUiScreenTemp.DeactivateScreen ();
				return;
			}
		}
	}

    public virtual void ActivateScreen(UIScreen.UIScreenType targetScreen) {
        for (int i = 0; i < uiScreens.Length; i++) {
            activeUiScreenTemp = uiScreens[i];
            if (activeUiScreenTemp.screenType == targetScreen) {
                activeUiScreenTemp.ActivateScreen();
                return;
            }
        }
    }

    public virtual void CheckBackButtonStatus() {
    }

    public virtual void ShowLeaderboard() {
    }

    public string getLeaderboard() {

        string leaderboardID;

        // Maps the active scene name to a leaderboard ID string; scenes other than game_level0 to
        // game_level9 get the default ID.
        switch (SceneManager.GetActiveScene().name) {
            case ("game_level0"):
                leaderboardID = "LEADERBOARD_ID_LEVEL0";
                break;
            case ("game_level1"):
                leaderboardID = "LEADERBOARD_ID_LEVEL1";
                break;
            case ("game_level2"):
                leaderboardID = "LEADERBOARD_ID_LEVEL2";
                break;
            case ("game_level3"):
                leaderboardID = "LEADERBOARD_ID_LEVEL3";
                break;
            case ("game_level4"):
                leaderboardID = "LEADERBOARD_ID_LEVEL4";
                break;
            case ("game_level5"):
                leaderboardID = "LEADERBOARD_ID_LEVEL5";
                break;
            case ("game_level6"):
                leaderboardID = "LEADERBOARD_ID_LEVEL6";
                break;
            case ("game_level7"):
                leaderboardID = "LEADERBOARD_ID_LEVEL7";
                break;
            case ("game_level8"):
                leaderboardID = "LEADERBOARD_ID_LEVEL8";
                break;
            case ("game_level9"):
                leaderboardID = "LEADERBOARD_ID_LEVEL9";
                break;
            default:
                leaderboardID = "LEADERBOARD_ID_DEFAULT";
                break;
        }

        return leaderboardID;
    }

    public void clickPlay()
    {
        if (clickSource != null)
        {
            clickSource.Play();
        }
    }

    public virtual void ShowSignInButton(bool show) {
    }

    public virtual void HideGPButtons() {
    }

    protected virtual void FindComponents () {
		// Passing true includes screens whose GameObjects are inactive, which is how hidden
		// screens are left.
		uiScreens = transform.GetComponentsInChildren<UIScreen> (true);
	}

}
