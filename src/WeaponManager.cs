/*
 * Keeps ammo per weapon slot in two lists parallel to the shooters list, one index per weapon in
 * all three, and gates firing on that ammo and on the reload and weapon-change flags.
 * InitializePlayerWeaponManager has to run first: until then the lists are empty, ActiveShooter is
 * null and most methods return early or report false. UpdateAmmo takes each shot's cost and can
 * start the player's Reload action; a reload runs from StartReloadActiveWeaponSlot to
 * EndReloadActiveWeaponSlot, which moves ammo from reserve to clip. WeaponChange stops fire and
 * cancels any reload before switching.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's weapon slots and their Shooters. A player's mech (also on autopilot) fits the
/// weapons equipped in the armory, in the order primary, secondary, special; any other actor uses
/// the Shooters it carries. Each slot keeps ammo in its clip and in reserve; a reserve of 999
/// means unlimited. The player's slot changes and reloads run as actions, which end them through
/// EndWeaponChange and EndReloadActiveWeaponSlot.
/// </summary>
public class WeaponManager : MonoBehaviour
{
    /// <summary>
    /// Only Primary, Secondary and Special map to a slot; WeaponChange ignores SpecialAbility and
    /// Drone, and RecieveAmmo returns false for them.
    /// </summary>
    public enum WeaponType { Primary, Secondary, Special, SpecialAbility, Drone }

    /// <summary>
    /// Checked by equality on a reserve: UpdateAmmo, EndReloadActiveWeaponSlot and RecieveAmmo
    /// leave such a reserve as it is, so a Shooter whose startAmmo is 999 starts unlimited.
    /// </summary>
    public const int UNLIMITED_AMMO = 999;

    public int primaryWeaponNum = 0;
    public int secondaryWeaponNum = 1;
    public int specialWeaponNum = 2;

    /// <summary>
    /// Filled together, one entry per shooter, by InitializePlayerWeaponManager. Ammo is float
    /// because UpdateAmmo and RecieveAmmo take float amounts.
    /// </summary>
    private List<Shooter> shooters = new List<Shooter>();
    private List<float> ammoInReserve = new List<float>();
    private List<float> ammoInClip = new List<float>();

    private int activeWeaponNum;
    private bool playerControl;
    private bool reloading;
    private bool changingWeapon;
    /// <summary>
    /// shooting is the last fire request given to StartFire; shootingFact is what the Shooters
    /// report as really firing.
    /// </summary>
    private bool shooting;
    private bool shootingFact;
    private bool initialized;

    private NetworkAgent networkAgent;
    private ActionsController actionsController;
    private PlayerAnimationControl playerAnimationControl;
    private WeaponSwipeManager weaponSwipeManager;

    public int ActiveWeaponNum { get { return activeWeaponNum; } }

    public float ShellSpeed { get { return ActiveShooter != null ? ActiveShooter.GetBulletSpeed() : 999f; } }

    public float ActiveWeaponReloadTime { get { return ActiveShooter != null ? ActiveShooter.reloadTime : 0f; } }

    /// <summary>
    /// True while the character's aim is locked on a target.
    /// </summary>
    public bool Aimed { get { return networkAgent != null && networkAgent.LookAtTargetId != -1; } }

    /// <summary>
    /// Set by the Shooters while a shot is being fired.
    /// </summary>
    public bool ShootingFact { get { return shootingFact; } set { shootingFact = value; } }

    private Shooter ActiveShooter
    {
        get { return activeWeaponNum >= 0 && activeWeaponNum < shooters.Count ? shooters[activeWeaponNum] : null; }
    }

    private void Awake()
    {
        networkAgent = GetComponent<NetworkAgent>();
        actionsController = GetComponent<ActionsController>();
        ComponentFinder componentFinder = GetComponent<ComponentFinder>();
        if (componentFinder != null)
        {
            playerAnimationControl = componentFinder._PlayerAnimationControl();
        }
    }

    /// <summary>
    /// Fits the weapons once; later calls only change who controls them. The player's control
    /// shows the active weapon on the HUD.
    /// </summary>
    public void InitializePlayerWeaponManager(bool _playerControl, bool autoPilot)
    {
        playerControl = _playerControl;
        if (!initialized)
        {
            initialized = true;
            CharacterStats characterStats = GetComponent<CharacterStats>();
            // Only a Character run by the player or autopilot gets armory weapons; any other
            // actor, or one without CharacterStats, uses its child Shooters.
            if (characterStats != null && characterStats.actorType == CharacterStats.ActorType.Character && (_playerControl || autoPilot))
            {
                FitEquippedWeapons();
            }
            else
            {
                shooters.AddRange(GetComponentsInChildren<Shooter>(true));
                // Inactive children are found too; special weapons and Shooters under an
                // AbilityActivator are then dropped, so they get no slot.
                shooters.RemoveAll(s => s.specialWeapon || s.GetComponentInParent<AbilityActivator>() != null);
            }
            // Each slot starts with a full clip and startAmmo in reserve; WeaponIndex is set only
            // here, once the list order is final.
            for (int i = 0; i < shooters.Count; i++)
            {
                shooters[i].WeaponManager = this;
                shooters[i].WeaponIndex = i;
                ammoInReserve.Add(shooters[i].startAmmo);
                ammoInClip.Add(shooters[i].clipSize);
            }
            // With one shooter, Max(1 - 1, 0) = 0, so secondary and special both point at slot 0;
            // primary is not clamped.
            secondaryWeaponNum = Mathf.Min(secondaryWeaponNum, Mathf.Max(shooters.Count - 1, 0));
            specialWeaponNum = Mathf.Min(specialWeaponNum, Mathf.Max(shooters.Count - 1, 0));
        }
        if (playerControl)
        {
            weaponSwipeManager = ObjectFinder.GetWeaponSwipeManager();
        }
        // Re-applies the current slot so only its object is active and the pose and HUD match,
        // then clears changingWeapon at once, as no change action runs here.
        WeaponChange(activeWeaponNum);
        EndWeaponChange();
    }

    private void FitEquippedWeapons()
    {
        ComponentFinder componentFinder = GetComponent<ComponentFinder>();
        // Needs a ComponentFinder on the object. Weapons go on the gun socket, else the vertical
        // weapon platform, else the horizontal one.
        Transform socket = componentFinder.GunSocket();
        if (socket == null)
        {
            socket = componentFinder.WeaponPlatformVertical() != null ? componentFinder.WeaponPlatformVertical() : componentFinder.WeaponPlatformHorizontal();
        }
        // Saved armory ids, with 10, 0 and 30 when none is saved; the array order gives slots 0, 1
        // and 2, matching the default slot fields.
        int[] weaponIds = {
            PlayerPrefs.GetInt(ArmoryManager.primaryWeaponPrefsKey, 10),
            PlayerPrefs.GetInt(ArmoryManager.secondaryWeaponPrefsKey, 0),
            PlayerPrefs.GetInt(ArmoryManager.specialWeaponPrefsKey, 30)
        };
        for (int i = 0; i < weaponIds.Length; i++)
        {
            GameObject prefab = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, weaponIds[i]).prefab;
            GameObject weapon = Instantiate(prefab, socket);
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;
            weapon.SetActive(false);
            Shooter shooter = weapon.GetComponent<Shooter>();
            shooter.WeaponManager = this;
            shooters.Add(shooter);
            WeaponCustomizer weaponCustomizer = weapon.GetComponent<WeaponCustomizer>();
            if (weaponCustomizer != null)
            {
                weaponCustomizer.SetShooter();
            }
        }
    }

    /// <summary>
    /// Makes the slot active at once. A player's weapon is ready to fire only when the change
    /// action ends.
    /// </summary>
    public void WeaponChange(int weaponNum)
    {
        if (weaponNum < 0 || weaponNum >= shooters.Count)
        {
            return;
        }
        // The request is read before StartFire(false) clears it, so a computer actor can resume
        // fire on the new weapon.
        bool wasShooting = shooting;
        StartFire(false);
        if (reloading)
        {
            // Must run before activeWeaponNum changes, since the cancel acts on ActiveShooter,
            // which is still the old weapon here.
            CancelActiveWEaponSlotReload();
        }
        activeWeaponNum = weaponNum;
        for (int i = 0; i < shooters.Count; i++)
        {
            shooters[i].gameObject.SetActive(i == activeWeaponNum);
        }
        // Only a player's change blocks CanShoot until EndWeaponChange; a computer actor's new
        // weapon is ready at once.
        changingWeapon = playerControl;
        if (networkAgent != null)
        {
            networkAgent.ActiveVeaponNum = activeWeaponNum;
        }
        Shooter shooter = ActiveShooter;
        if (playerAnimationControl != null)
        {
            playerAnimationControl.SetWeaponPose(shooter.weaponType, shooter.LeftHandPosition, shooter.rightHandPosOffset);
        }
        if (weaponSwipeManager != null)
        {
            weaponSwipeManager.SetSprite(shooter.weaponSprite);
        }
        UpdateAmmoText();
        if (wasShooting && !playerControl)
        {
            StartFire(true);
        }
    }

    public void WeaponChange(WeaponType weaponType)
    {
        switch (weaponType)
        {
            case WeaponType.Primary:
                WeaponChange(primaryWeaponNum);
                break;
            case WeaponType.Secondary:
                WeaponChange(secondaryWeaponNum);
                break;
            case WeaponType.Special:
                WeaponChange(specialWeaponNum);
                break;
        }
    }

    public void EndWeaponChange()
    {
        changingWeapon = false;
    }

    public void StartFire(bool fire)
    {
        shooting = fire;
        Shooter shooter = ActiveShooter;
        if (shooter == null)
        {
            return;
        }
        // The Shooter is told to start even when CanShoot is false; here only the HUD error is
        // shown.
        if (fire)
        {
            if (!CanShoot() && weaponSwipeManager != null)
            {
                weaponSwipeManager.VisualiseError();
            }
            shooter.StartFire();
        }
        else
        {
            shooter.StopFire();
        }
    }

    /// <summary>
    /// The owner publishes whether its weapon really fires; a remote copy starts or stops its fire
    /// loop to match.
    /// </summary>
    public void CheckFactFireStatus()
    {
        if (networkAgent == null)
        {
            return;
        }
        // The owner publishes shootingFact; a remote copy changes its fire only when the networked
        // value differs from its own request, so repeated calls don't restart firing.
        if (networkAgent.LocalControl)
        {
            networkAgent.Shooting = shootingFact;
        }
        else if (networkAgent.Shooting != shooting)
        {
            StartFire(networkAgent.Shooting);
        }
    }

    public bool CanShoot()
    {
        if (reloading || changingWeapon || ActiveShooter == null)
        {
            return false;
        }
        // A clip weapon (clipSize not 0) needs ammo in the clip; one without fires from the
        // reserve, where an unlimited 999 always passes.
        if (ActiveShooter.clipSize != 0)
        {
            return ammoInClip[activeWeaponNum] > 0;
        }
        return ammoInReserve[activeWeaponNum] > 0;
    }

    /// <summary>
    /// Takes a shot's ammo from the active slot. When the player's clip runs dry, a reload starts.
    /// </summary>
    public void UpdateAmmo(float ammoChange)
    {
        if (ActiveShooter == null)
        {
            return;
        }
        if (ActiveShooter.clipSize != 0)
        {
            // A shot passes a negative change: with 1 in the clip and -3, Max(0, -2) leaves 0.
            ammoInClip[activeWeaponNum] = Mathf.Max(0f, ammoInClip[activeWeaponNum] + ammoChange);
        }
        else if (ammoInReserve[activeWeaponNum] != UNLIMITED_AMMO)
        {
            ammoInReserve[activeWeaponNum] = Mathf.Max(0f, ammoInReserve[activeWeaponNum] + ammoChange);
        }
        UpdateAmmoText();
        // The player's slot reloads by itself only via the Reload action and only when
        // ReadyToReload allows, so with an empty reserve the clip stays at 0.
        if (playerControl && ActiveShooter.clipSize != 0 && ammoInClip[activeWeaponNum] <= 0 && ReadyToReload() && actionsController != null)
        {
            actionsController.PerfromAction(ActionsController.ActionType.Reload, false);
        }
    }

    /// <summary>
    /// Adds ammo to the slot's reserve, up to its starting amount. False when nothing was added:
    /// an unlimited or full reserve, or no such slot.
    /// </summary>
    public bool RecieveAmmo(WeaponType weaponType, float ammo, bool withEffect)
    {
        int slot = weaponType == WeaponType.Primary ? primaryWeaponNum : weaponType == WeaponType.Secondary ? secondaryWeaponNum : weaponType == WeaponType.Special ? specialWeaponNum : -1;
        if (slot < 0 || slot >= shooters.Count)
        {
            return false;
        }
        float maxAmmo = shooters[slot].startAmmo;
        // A reserve above startAmmo, as LoadAmmoState can restore, also counts as full.
        if (ammoInReserve[slot] == UNLIMITED_AMMO || ammoInReserve[slot] >= maxAmmo)
        {
            return false;
        }
        // With startAmmo 50, reserve 40 and 20 picked up, the reserve becomes Min(50, 60) = 50.
        ammoInReserve[slot] = Mathf.Min(maxAmmo, ammoInReserve[slot] + ammo);
        if (withEffect)
        {
            ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.BonusGreen);
        }
        UpdateAmmoText();
        return true;
    }

    public bool ReadyToReload()
    {
        Shooter shooter = ActiveShooter;
        if (shooter == null || reloading || shooter.clipSize == 0)
        {
            return false;
        }
        // clipSize 10, 8 in the clip and 5 in reserve gives true; a full clip or an empty reserve
        // gives false, and an unlimited reserve counts as stocked.
        return ammoInClip[activeWeaponNum] < shooter.clipSize && ammoInReserve[activeWeaponNum] > 0;
    }

    public void StartReloadActiveWeaponSlot()
    {
        if (ActiveShooter == null)
        {
            return;
        }
        // reloading is set first so CanShoot fails from now on; shooting stays as it was, so the
        // end of the reload can resume fire.
        reloading = true;
        ActiveShooter.StopFire();
        ActiveShooter.ReloadWeapon(true);
        if (weaponSwipeManager != null)
        {
            weaponSwipeManager.VisualiseReload(0f);
        }
    }

    /// <summary>
    /// Fills the clip from the reserve.
    /// </summary>
    public void EndReloadActiveWeaponSlot()
    {
        Shooter shooter = ActiveShooter;
        if (shooter == null)
        {
            return;
        }
        // clipSize 10, clip 3, reserve 5: needed 7, taken 5, leaving clip 8 and reserve 0. An
        // unlimited reserve fills the clip and stays at 999.
        float needed = shooter.clipSize - ammoInClip[activeWeaponNum];
        float taken = ammoInReserve[activeWeaponNum] == UNLIMITED_AMMO ? needed : Mathf.Min(needed, ammoInReserve[activeWeaponNum]);
        ammoInClip[activeWeaponNum] += taken;
        if (ammoInReserve[activeWeaponNum] != UNLIMITED_AMMO)
        {
            ammoInReserve[activeWeaponNum] -= taken;
        }
        reloading = false;
        if (weaponSwipeManager != null)
        {
            weaponSwipeManager.VisualiseReload(1f);
        }
        UpdateAmmoText();
        // Fire resumes if still requested, since the reload stopped the Shooter without clearing
        // shooting.
        if (shooting)
        {
            shooter.StartFire();
        }
    }

    public void CancelActiveWEaponSlotReload()
    {
        reloading = false;
        if (ActiveShooter != null)
        {
            ActiveShooter.CancelReload();
        }
        if (weaponSwipeManager != null)
        {
            weaponSwipeManager.VisualiseReload(1f);
        }
    }

    /// <summary>
    /// Computer-controlled actors reload every weapon when a clip runs dry, with no action.
    /// </summary>
    public void ReloadShootersNonPlayer()
    {
        for (int i = 0; i < shooters.Count; i++)
        {
            // Fills every clip, inactive slots included, without taking from the reserve; only
            // active Shooters get ReloadWeapon(false).
            ammoInClip[i] = shooters[i].clipSize;
            if (shooters[i].isActiveAndEnabled)
            {
                shooters[i].ReloadWeapon(false);
            }
        }
    }

    /// <summary>
    /// A monster type fires its own ammo type from every weapon.
    /// </summary>
    public void SetWeaponMonster(int monsterTypeId)
    {
        // Covers every child Shooter, inactive or left out of the slots; an id past a customizer's
        // ammo type list leaves that weapon alone.
        foreach (Shooter shooter in GetComponentsInChildren<Shooter>(true))
        {
            WeaponCustomizer weaponCustomizer = shooter.GetComponent<WeaponCustomizer>();
            if (weaponCustomizer != null && monsterTypeId < weaponCustomizer.ammoTypeDataList.Count)
            {
                weaponCustomizer.ApplyBulletType(monsterTypeId, false);
            }
        }
    }

    /// <summary>
    /// Keeps the ammo while the player sits in a vehicle.
    /// </summary>
    public void SaveAmmoState()
    {
        List<string> slots = new List<string>();
        for (int i = 0; i < shooters.Count; i++)
        {
            // One "reserve:clip" pair per slot joined by ';', e.g. "50:10;999:0"; Save writes it
            // out at once.
            slots.Add(ammoInReserve[i] + ":" + ammoInClip[i]);
        }
        PlayerPrefs.SetString("TempPlayerAmmo", string.Join(";", slots.ToArray()));
        PlayerPrefs.Save();
    }

    public void LoadAmmoState()
    {
        // Pairs match by slot index, so the shooter order must equal the saved one; surplus
        // entries are ignored. With nothing saved the empty string has no ':' and changes nothing;
        // a non-numeric part makes float.Parse throw.
        string[] slots = PlayerPrefs.GetString("TempPlayerAmmo").Split(';');
        for (int i = 0; i < shooters.Count && i < slots.Length; i++)
        {
            string[] values = slots[i].Split(':');
            if (values.Length == 2)
            {
                ammoInReserve[i] = float.Parse(values[0]);
                ammoInClip[i] = float.Parse(values[1]);
            }
        }
        UpdateAmmoText();
    }

    private void UpdateAmmoText()
    {
        if (weaponSwipeManager == null || ActiveShooter == null)
        {
            return;
        }
        // Truncated for display: 7.6 shows as 7.
        weaponSwipeManager.SetText((int)ammoInReserve[activeWeaponNum], (int)ammoInClip[activeWeaponNum]);
    }
}
