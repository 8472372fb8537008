/*
 * Runs one timed player action at a time, such as a reload, weapon change or ability, as a
 * coroutine with stages: prepare, start at the fire time, a mid-fire point, then end.
 * PerfromAction checks whether a request may run, fills default times from WeaponManager or
 * AbilitiesManager, interrupts whatever is running and starts ActionCoroutine. ActionCoroutine
 * broadcasts the action through NetworkAgent and calls the stage handlers in order. Only the
 * locally owned copy listens to ButtonsListener and drives PlayerController flags, reload
 * completion and ability firing; other copies run the same stages for timing and animation.
 */
using UnityEngine;
using System.Collections;

public class ActionsController : MonoBehaviour {



    private PlayerAnimationControl playerAnimationControl;
    private PhotonView photonViev;

    private WeaponManager weaponManager;
    private AbilitiesManager abilitiesManager;
    private PlayerController playerController;
    private NetworkAgent networkAgent;

    /// <summary>
    /// Copied from PhotonView.isMine in Start; decides whether UI events are subscribed and whether
    /// stage handlers touch PlayerController, fire abilities or finish reloads.
    /// </summary>
    private bool localControl;

    /// <summary>
    /// The action whose coroutine is live, or None; cleared on end and on interrupt, and compared
    /// against new requests to reject repeats.
    /// </summary>
    private ActionsController.ActionType runningAction;
    /// <summary>
    /// Action type handed to the animation; equals the requested type except that Ultimate is
    /// mapped to the special ability's own action type.
    /// </summary>
    private ActionsController.ActionType realAction;

    private Coroutine actionCor;

    #region Unity cycle

    void Awake() {
        FindComponents();
    }

    void Start() {
        localControl = photonViev.isMine;
        if (localControl) {
            SubscribeEvents();
        }
    }

    void OnDisable() {
        if (localControl) {
            UnSubscribeEvents();
        }
    }

    #endregion

    #region Methods

    public enum ActionType {
        None,
        Reload,
        WeaponChange,
        GrenadeThrow,
        Melee,
        Drone,
        Ultimate,
        ClassAbility
    }

    /// <summary>
    /// A time of 0 means use the default from GetActionTime or GetFireTime, so an explicit zero
    /// cannot be requested. On the local copy, a request not flagged as from the UI is dropped
    /// while another action runs, whereas a UI request (ButtonsListener always passes true)
    /// replaces it.
    /// </summary>
    public void PerfromAction(ActionType _actionType, bool _fromUi, float _actionTime = 0, float _fireTime = 0) {

        if (_actionType == runningAction) {
            Debug.Log("Action is already running " + _actionType);
            return;
        }

        if (localControl && !_fromUi && runningAction != ActionType.None) {
            Debug.Log("Action initiated not from UI, cancel " + _actionType);
            return;
        }

        if (!CheckReadyToAction(_actionType)) {
            Debug.Log("Action is not ready " + _actionType);
            return;
        }

        if (_actionTime == 0) {
            _actionTime = GetActionTime(_actionType);
        }

        if (_fireTime == 0) {
            _fireTime = GetFireTime(_actionType);
        }

        // Interrupting before starting stops the old coroutine and runs its per-type cancellation,
        // so two coroutines never share runningAction.
        if (runningAction != ActionType.None) {
            InterruptAction(runningAction);
        }

        // StartCoroutine runs the body up to its first yield at once, so the RPC, the prepare
        // stage and the runningAction assignment all happen before this returns.
        actionCor = StartCoroutine(ActionCoroutine(_actionType, _actionTime, _fireTime));

    }

    IEnumerator ActionCoroutine(ActionType _actionType, float _actionTime, float _fireTime) {

        SendActionRPC(_actionType, _actionTime, _fireTime);

        OnStartPrepareAction(_actionType, _actionTime);

        runningAction = _actionType;

        float lifeTime = 0;
        // Stage thresholds on lifeTime: start once past actionTime − fireTime, mid-fire once past
        // actionTime − fireTime/2, end once lifeTime reaches actionTime. With actionTime 2 and
        // fireTime 0.5: start after 1.5 s, mid-fire after 1.75 s, end at 2 s.
        float middleLifeTime = _fireTime / 2;

        float prepareFireTime = _actionTime - _fireTime;

        bool fireTimePassed = false;
        bool middleFireTimePassed = false;

        // The stages run at least one frame, so an action of zero time still fires.
        do {
            lifeTime += Time.deltaTime;
            if (!fireTimePassed && lifeTime > (_actionTime - _fireTime)) {
                fireTimePassed = true;
                // When fireTime equals actionTime (the reload and weapon change defaults),
                // prepareFireTime is 0, so the start stage runs on the first frame and gets the
                // whole action time; otherwise it gets only the fire time.
                OnStartAction(_actionType, prepareFireTime == 0 ? _actionTime : _fireTime);
            }

            if (!middleFireTimePassed && lifeTime > (_actionTime - middleLifeTime)) {
                middleFireTimePassed = true;
                OnMiddleFireAction(_actionType);
            }

            yield return null;
        } while (lifeTime < _actionTime);

        // Cleared before OnEndAction, so the controller is already idle when the end handlers run.
        runningAction = ActionType.None;
        OnEndAction(_actionType);
    }

    /// <summary>
    /// Runs on every copy; only the local one marks PlayerController busy and suspends aim assist
    /// until the end or an interrupt.
    /// </summary>
    void OnStartPrepareAction(ActionType _actionType, float _actionTime) {
        if (localControl) {
            playerController.ActionRunning = true;
            playerController.TempDisableAimAssist = true;
        }

        abilitiesManager.StartAction(_actionType);
    }

    void OnStartAction(ActionType _actionType, float _actionTime) {

        realAction = _actionType == ActionType.Ultimate ? abilitiesManager.AbilitySpecial.actionType : _actionType;

        playerAnimationControl.MakeAction(realAction, _actionTime);

        abilitiesManager.DisableAimEffect(_actionType);
        // The switch uses the requested type, not the mapped one, so an Ultimate never enters the
        // Reload or WeaponChange branches.
        switch (_actionType) {
            case ActionType.None:
                break;
            case ActionType.Reload:
                weaponManager.StartReloadActiveWeaponSlot();
                break;
            case ActionType.WeaponChange:
                weaponManager.EndWeaponChange();
                break;
            case ActionType.Melee:
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Abilities fire only on the local copy; other copies run this stage for timing alone.
    /// </summary>
    void OnMiddleFireAction(ActionType _actionType) {
        if (!localControl) return;
        abilitiesManager.Fire(_actionType);
    }

    void InterruptAction(ActionType _actionType) {
        // Stopping first keeps the old coroutine from reaching later stages or its own OnEndAction
        // after the cancel.
        StopCoroutine(actionCor);
        runningAction = ActionType.None;
        if (playerAnimationControl != null)
            playerAnimationControl.CanselActions();

        if (localControl) {
            playerController.ActionRunning = false;
            playerController.TempDisableAimAssist = false;
        }

        switch (_actionType) {
            case ActionType.None:
                break;
            case ActionType.Reload:
                weaponManager.CancelActiveWEaponSlotReload();
                break;
            case ActionType.WeaponChange:
                break;
            case ActionType.Melee:
                break;
            default:
                // Every type not listed here is cancelled through AbilitiesManager.
                abilitiesManager.CancelAction(_actionType);
                break;
        }
    }


    /// <summary>
    /// Other copies return here, so reload completion happens only on the owner.
    /// </summary>
    void OnEndAction(ActionType _actionType) {
        if (!localControl) return;
        if (localControl) {
            playerController.ActionRunning = false;
            playerController.TempDisableAimAssist = false;
        }
        switch (_actionType) {
            case ActionType.None:
                break;
            case ActionType.Reload:
                weaponManager.EndReloadActiveWeaponSlot();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reload depends on WeaponManager; weapon change, melee and None are always allowed; every
    /// other type asks AbilitiesManager.
    /// </summary>
    bool CheckReadyToAction(ActionType _actionType) {
        switch (_actionType) {
            case ActionType.None:
                return true;
            case ActionType.Reload:
                return weaponManager.ReadyToReload();
            case ActionType.WeaponChange:
                return true;
            case ActionType.Melee:
                return true;
            default:
                return abilitiesManager.ReadyToFire(_actionType);
        }
    }


    //In seconds
    float GetActionTime(ActionType _actionType) {
        // Weapon change lasts 1 s, None and melee 0 s; abilities take their activation time from
        // AbilitiesManager.
        switch (_actionType) {
            case ActionType.None:
                return 0;
            case ActionType.Reload:
                return weaponManager.ActiveWeaponReloadTime;
            case ActionType.WeaponChange:
                return 1;
            case ActionType.Melee:
                return 0;
            default:
                return abilitiesManager.GetActivationTime(_actionType);
        }
    }

    float GetFireTime(ActionType _actionType) {
        switch (_actionType) {
            case ActionType.None:
                return 0;
            case ActionType.Reload:
                return weaponManager.ActiveWeaponReloadTime;
            case ActionType.WeaponChange:
                return 1;
            case ActionType.Melee:
                return 0;
            default:
                return abilitiesManager.GetFireTime(_actionType);
        }
    }

    /// <summary>
    /// Same Ultimate mapping as OnStartAction uses.
    /// </summary>
    ActionType GetAnimationType(ActionType _actionType) {
        return _actionType == ActionType.Ultimate ? abilitiesManager.AbilitySpecial.actionType : _actionType;
    }

    //RPC

    void SendActionRPC(ActionType _actionType, float _actionTime, float _fireTime) {
        networkAgent.SendActionRPC(_actionType, _actionTime, _fireTime);
    }

    //Init

    void SubscribeEvents() {
        // Only the local copy subscribes, so UI input drives just the owned player; OnDisable
        // removes the handler under the same condition.
        ButtonsListener.OnPlayerAction += PerfromAction;
    }

    void UnSubscribeEvents() {
        ButtonsListener.OnPlayerAction -= PerfromAction;
    }

    void FindComponents() {
        // Expects ComponentFinder, PhotonView and the managers on the same GameObject; the
        // animation control comes through ComponentFinder, the rest directly.
        ComponentFinder cf = GetComponent<ComponentFinder>();
        photonViev = GetComponent<PhotonView>();
        playerAnimationControl = cf.playerAnimationControl;
        weaponManager = GetComponent<WeaponManager>();
        abilitiesManager = GetComponent<AbilitiesManager>();
        playerController = GetComponent<PlayerController>();
        networkAgent = GetComponent<NetworkAgent>();
    }

    #endregion
}
