/*
 * Base behaviour for one menu or game screen on its own Canvas. Awake caches components, finds the
 * owning UIManager and, one frame later, hides the screen. ActivateScreen and DeactivateScreen
 * then flip screenActivated, run the overridable ActionsOnActivation or ActionsOnDeactivation
 * hooks, and fade the CanvasGroup alpha in or out over real time. At the end of a fade-out either
 * only the Canvas or the whole GameObject is switched off, depending on disableOnlyCanvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasGroup))]
public class UIScreen : MonoBehaviour {

	/// <summary>
	/// Previous is not a screen of its own but a request that UIManager.ChangeMode resolves to the
	/// last screen.
	/// </summary>
	public enum UIScreenType
    {
        Empty = 0,
        Previous = 1,

        GameMainUI = 2,
        GameLobbyUI = 3,
        GamePauseUI = 4,
        GameRespawnUIPVE = 5,
        GameTutorialUI = 6,
        GameGetCrystalsUI = 7,
        GameGetCrystalsAdUI = 8,
        GameNoAdUI = 9,
        GameOrbitalSupportUI = 10,
        GameLoginUI = 11,
        GameRespawnUI = 12,
        GameOverUI = 13,
        GameMissionCompleteUI = 14,
        Empty2 = 15,
        Empty3 = 16,
        Empty4 = 17,
        Empty5 = 18,

        MenuMainUI = 19,
        MenuLevelSelectUI = 20,
        MenuArmoryUI = 21,
        MenuSupportUI = 22,
        MenuSettingsUI = 23,
        MenuMultiplayerUI = 24
    };

    public UIScreenType screenType;
    protected UIScreenType previousScreenType;

    public float activateAnimTime = 0.2f;
    public float deactivateAnimTime = 0.2f;
    /// <summary>
    /// Applied as Time.timeScale on activation only in offline mode; online play always runs at 1.
    /// </summary>
    public float forcedTimeScale = 1.0f;
    public bool overlayScreen = false;
    /// <summary>
    /// When true, the GameObject stays active after hiding and only its Canvas is turned off.
    /// </summary>
    public bool disableOnlyCanvas = false;
    /// <summary>
    /// Makes UIManager adopt this screen as its default once it is activated.
    /// </summary>
    public bool defaultAfterActivation = false;

    public GameObject dependingGameObject;
    public Canvas dependingCanvas;

    [SerializeField]
    private bool screenActivated = true;

    protected CanvasGroup canvasGroup;
    protected Canvas canvas;
    protected GameObject screenGameObject;
    protected UIManager uiManager;

    public bool ScreenActivated {
        get {
            return screenActivated;
        }
    }

    protected void Awake() {
        FindComponents();
    }

    public virtual void ActivateScreen() {
        // Repeated calls are ignored while the screen is already marked active.
        if (screenActivated) {
            return;
        }

        screenActivated = true;

        if (PhotonNetwork.offlineMode) {
            Time.timeScale = forcedTimeScale;
        } else {
            Time.timeScale = 1.0f;
        }

        ActionsOnActivation();

        if (!disableOnlyCanvas) {
            screenGameObject.SetActive(true);
        }

        canvas.enabled = true;
        // Cancels a fade-out still in progress so it cannot hide the screen after this fade-in.
        StopAllCoroutines();
        StartCoroutine(ActivateScreenCor());
    }

    public virtual void DeactivateScreen() {
        if (!screenActivated) {
            return;
        }

        // The hooks run while screenActivated is still true.
        ActionsOnDeactivation();

        screenActivated = false;
        StartCoroutine(DeactivateScreenCor());
    }

    protected IEnumerator ActivateScreenCor() {

        // Real time is used so fades still run when forcedTimeScale has set Time.timeScale to 0.
        float effectStartTime = Time.realtimeSinceStartup;
        float effectEndTime = Time.realtimeSinceStartup + activateAnimTime;

        canvas.enabled = true;

        while (Time.realtimeSinceStartup <= effectEndTime) {
            // With activateAnimTime 0.2, 0.1 s in gives alpha 0.5. The assignment after the loop
            // sets exactly 1 regardless of where the last frame landed.
            canvasGroup.alpha = (Time.realtimeSinceStartup - effectStartTime) / activateAnimTime;
            yield return null;
        }

        canvasGroup.alpha = 1.0f;
    }

    protected IEnumerator DeactivateScreenCor() {
        float effectStartTime = Time.realtimeSinceStartup;
        float effectEndTime = Time.realtimeSinceStartup + deactivateAnimTime;

        while (Time.realtimeSinceStartup <= effectEndTime) {
            canvasGroup.alpha = 1.0f - (Time.realtimeSinceStartup - effectStartTime) / deactivateAnimTime;
            yield return null;
        }

        canvasGroup.alpha = 0.0f;

        // Switching off the whole GameObject also triggers OnDisable, which stops this and any
        // other coroutine.
        if (disableOnlyCanvas) {
            canvas.enabled = false;
        } else {
            screenGameObject.SetActive(false);
        }
    }

    protected virtual void ActionsOnActivation() {
        if (dependingGameObject) {
            if (!dependingGameObject.activeInHierarchy) {
                dependingGameObject.SetActive(true);
            }
        }

        if (dependingCanvas) {
            if (!dependingCanvas.enabled) {
                dependingCanvas.enabled = true;
            }
        }
    }

    protected virtual void ActionsOnDeactivation() {
        if (dependingGameObject) {
            if (dependingGameObject.activeInHierarchy) {
                dependingGameObject.SetActive(false);
            }
        }

        if (dependingCanvas) {
            if (dependingCanvas.enabled) {
                dependingCanvas.enabled = false;
            }
        }
    }

    protected virtual void FindComponents() {
        canvas = GetComponent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
        // Looks for the game manager first and falls back to the menu manager.
        uiManager = ObjectFinder.GetGameManager();
        if (uiManager == null) {
            uiManager = ObjectFinder.GetMenuManager();
        }
        screenGameObject = gameObject;

        // Starts invisible so nothing shows before the delayed hide.
        canvasGroup.alpha = 0.0f;
        StartCoroutine(DisableWithDelay());

        // Depending objects start hidden and are only shown by ActionsOnActivation.
        if (dependingGameObject) {
            if (dependingGameObject.activeInHierarchy) {
                dependingGameObject.SetActive(false);
            }
        }

        if (dependingCanvas) {
            if (dependingCanvas.enabled) {
                dependingCanvas.enabled = false;
            }
        }
    }

    protected IEnumerator DisableWithDelay() {
        // Waits one frame before marking the screen inactive and hiding it.
        yield return null;
        screenActivated = false;

        if (disableOnlyCanvas) {
            canvas.enabled = false;
        } else {
            screenGameObject.SetActive(false);
        }
    }

    private void OnDisable() {
        StopAllCoroutines();
    }
}
