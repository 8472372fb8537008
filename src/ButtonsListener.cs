/*
 * Gathers the UI button callbacks for the player and turns most of them into static events that
 * gameplay scripts subscribe to, ActionsController among them. Weapon slot selection instead goes
 * straight to the owner's PlayerController, found through PlayerSpawner and cached. Other handlers
 * toggle the player's NavMeshAgent, add experience, reload the scene on the master client and
 * forward to the Google Play Games helper. SaveData packs unlock strings into an in-memory byte
 * buffer, which LoadData later passes to ItemUnlocksData.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Text;

public class ButtonsListener : MonoBehaviour
{
    
    #region Properties

    private static ButtonsListener _instance;
    /// <summary>
    /// Looks up the scene instance on first use and caches it; Unity's object null check makes a
    /// destroyed instance trigger a fresh search.
    /// </summary>
    public static ButtonsListener instance
    {
        get
        {
            if (!_instance)
                _instance = (ButtonsListener)FindObjectOfType(typeof(ButtonsListener));
            return _instance;
        }
    }

    private PlayerSpawner playerSpawner;
    private PlayerController ownerPlayerController;
    private AsyncOperation @async;
    /// <summary>
    /// Kept across calls to PlayerWeaponChange(int).
    /// </summary>
    private WeaponManager.WeaponType weaponSlot;

    #endregion

    #region Delegates

    public delegate void playerModelChangeEvent(int modelNum);
    public static event playerModelChangeEvent PlayerModelChangeEvent;

    public delegate void playerModelChooseEvent();
    public static event playerModelChooseEvent PlayerModelChooseEvent;

    public delegate void playerWeaponSwapAction(bool right);
    public static event playerWeaponSwapAction OnPlayerWeaponSwap;

    public delegate void playerWeaponChangeAction(WeaponManager.WeaponType weaponType);
    public static event playerWeaponChangeAction OnPlayerWeaponChange;

    public delegate void playerWeaponFireAction(WeaponManager.WeaponType weaponType);
    public static event playerWeaponFireAction OnPlayerWeaponFire;

    public delegate void playerWeaponFireAutoAction(bool fire);
    public static event playerWeaponFireAutoAction OnPlayerWeaponFireAuto;

    public delegate void playerWeaponRelaodAction();
    public static event playerWeaponRelaodAction OnPlayerReload;

    public delegate void playerGrenadeThrowAction();
    public static event playerGrenadeThrowAction OnPlayerGrenadeThrow;

    /// <summary>
    /// ActionsController binds PerfromAction here, so the second argument reaches it as the from-UI
    /// flag, and the zero times the callbacks pass select each action's default durations.
    /// </summary>
    public delegate void playerAction(ActionsController.ActionType _actionType, bool _interrupt, float _time, float _fireTime);
    public static event playerAction OnPlayerAction;

    public delegate void playerZoomAction();
    public static event playerZoomAction OnPlayerZoom;

    public delegate void playerSprintAction();
    public static event playerSprintAction OnPlayerSprint;

    public delegate void playerWeaponSpecialFireAction(int weaponSpecialNum);
    public static event playerWeaponSpecialFireAction OnPlayerWeaponSpecialFireAction;

    #endregion

    #region Unity cycle

    /// <summary>
    /// The owner controller may not exist yet when this runs; PlayerWeaponChange looks it up again
    /// while it is still null.
    /// </summary>
    void OnEnable() {
        playerSpawner = ObjectFinder.GetPlayerSpawner();
        if (playerSpawner != null) {
            ownerPlayerController = playerSpawner.OwnerPlayerController;
        }
    }

    #endregion

    #region Methods



    #region Callbacks

    /// <summary>
    /// Ids 1 to 5 map to Primary, Secondary, Special, SpecialAbility and Drone; any other id leaves
    /// weaponSlot at the previous choice, or at the enum's default on the first call.
    /// </summary>
    public void PlayerWeaponChange(int weaponSlotId) {
        switch (weaponSlotId) {
            case 1:
                weaponSlot = WeaponManager.WeaponType.Primary;
                break;
            case 2:
                weaponSlot = WeaponManager.WeaponType.Secondary;
                break;
            case 3:
                weaponSlot = WeaponManager.WeaponType.Special;
                break;
            case 4:
                weaponSlot = WeaponManager.WeaponType.SpecialAbility;
                break;
            case 5:
                weaponSlot = WeaponManager.WeaponType.Drone;
                break;
        }
        if (ownerPlayerController == null) {
            FindPlayerController();
        }
        ownerPlayerController.WeaponChange(weaponSlot);
    }

    public void SwitchPlayerNavmeshAgent() {
        if (PlayerSpawner.myActivePlayer != null) {
            var nmAgent = PlayerSpawner.myActivePlayer.GetComponent<UnityEngine.AI.NavMeshAgent>();
            // Flips the agent between enabled and disabled on each call.
            nmAgent.enabled = !nmAgent.enabled;
        }
    }

    public void PlayerZoom() {
        if (OnPlayerZoom != null) {
            OnPlayerZoom();
        }
    }

    public void SetSprint() {
        if (OnPlayerSprint != null) {
            OnPlayerSprint();
        }
    }

    public void AddWxp() {
        // Adds a fixed 1500 experience per call.
        CurrencyExpManager.ChangeExperienceCount(1500);
    }

    public void PlayerWeaponSpecialFire(int weaponSpecialNum) {
        if (OnPlayerWeaponSpecialFireAction != null) {
            OnPlayerWeaponSpecialFireAction(weaponSpecialNum);
        }
    }

    public void GiveAvayMastership() {
        // Looks the spawner up again on each call rather than relying on the cached one.
        playerSpawner = ObjectFinder.GetPlayerSpawner();
        playerSpawner.GiveAwayLC();
    }

    void FindPlayerController() {
        playerSpawner = ObjectFinder.GetPlayerSpawner();
        ownerPlayerController = playerSpawner.OwnerPlayerController;
    }

    public void PlayerModelChoose() {
        if (PlayerModelChooseEvent != null) {
            PlayerModelChooseEvent();
        }
    }

    public void PlayerReload() {
        if (OnPlayerReload != null) {
            OnPlayerReload();
        }
    }

    public void PlayerGrenadeThrow() {
        if (OnPlayerGrenadeThrow != null) {
            OnPlayerGrenadeThrow();
        }
    }


    public void PlayerWeaponChange(WeaponManager.WeaponType weaponType) {
        if (OnPlayerWeaponChange != null)
        {
            OnPlayerWeaponChange(weaponType);
        }
    }

    public void PlayerWeaponSwap(bool swapRight) {
        if (OnPlayerWeaponSwap != null)
        {
            OnPlayerWeaponSwap(swapRight);
        }
    }


    public void PlayerWeaponFire(WeaponManager.WeaponType weaponType){
        if (OnPlayerWeaponFire != null){
            OnPlayerWeaponFire(weaponType);
        }
    }

    public void PlayerWeaponFireAuto(bool fire){
        if (OnPlayerWeaponFireAuto != null){
            OnPlayerWeaponFireAuto(fire);
        }
    }

    public void PlayerAction(int _actionId) {
        // The id is the ActionType ordinal: 0 None, 1 Reload, 2 WeaponChange, 3 GrenadeThrow, 4
        // Melee, 5 Drone, 6 Ultimate, 7 ClassAbility; the cast does not range-check.
        ActionsController.ActionType _actionType = (ActionsController.ActionType)_actionId;
        if (OnPlayerAction != null) {
            OnPlayerAction(_actionType, true, 0, 0);
        }
    }

    public void PlayerAction(ActionsController.ActionType _actionType) {
        if (OnPlayerAction != null) {
            OnPlayerAction(_actionType, true, 0, 0);
        }
    }

    #endregion

    public void RestartGame()
    {
        Director director = ObjectFinder.GetDirector();

        // Only the master client reloads the active scene, and only when a Director exists.
        if (director != null)
            if (PhotonNetwork.isMasterClient)
                PhotonNetwork.LoadLevel(SceneManager.GetActiveScene().name);
    }

    //Google Play Services Integration

    public void GPsignIn(bool fromButton)
    {
        // Forwards fromButton unchanged to GooglePGSHelper.
        GooglePGSHelper.GPsignIn(fromButton);
    }

    public void GPsignOut()
    {
        GooglePGSHelper.GPsignOut();
    }

    public void SaveGame()
    {
        GooglePGSHelper.CloudSave();
    }

    public void LoadGame()
    {
        GooglePGSHelper.CloudLoad();
    }

    public void Synchronise()
    {
        GooglePGSHelper.CloudSynchronise();
    }

    #region Save/Load

    private byte[] gameContentByte;

    /// <summary>
    /// Joins six unlock strings with a trailing separator after each, after an empty section 0,
    /// the layout ItemUnlocksData reads; LoadData hands the joined string to ItemUnlocksData.LoadData.
    /// </summary>
    public void SaveData()
    {
        StringBuilder gameContent = new StringBuilder("|");


        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.wpPPKey) + "|");
        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.drPPKey) + "|");
        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.chPPkey) + "|");
        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.vhPPKey) + "|");
        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.abPPKey) + "|");
        gameContent.Append(PlayerPrefs.GetString(ItemUnlocksData.grPPKey) + "|");

        string contentToSave = gameContent.ToString();
        Debug.Log("contentToSave " + contentToSave);
        // LoadData decodes with the same Encoding.Default, so the string comes back as it was
        // saved.
        gameContentByte = Encoding.Default.GetBytes(contentToSave);
    }

    public void LoadData()
    {
        // Null until SaveData has run in this session.
        if (gameContentByte == null)
        { 
            Debug.Log("No data saved to the cloud yet...");
            return;
        }

        string str = Encoding.Default.GetString(gameContentByte);
        Debug.Log("Game sucessfully loaded. Byte[] lenght: " + str);

       

        // Marks the data as cloud-sourced for ItemUnlocksData.LoadData.
        bool fromCloud = true;

        ItemUnlocksData.LoadData(fromCloud, str);
    }
    #endregion
    #endregion
}
