/*
 * Update drives the mech each frame in a fixed order: movement, manual aim, auto-aim and firing,
 * then the weapon manager's fire check. Aim sets the platforms from the axes and measures aim
 * distance with a raycast; AutoAimAndFire can then turn the pitch toward a target and decides
 * whether to fire, calling StartFire only when that choice changes. Buttons and settings arrive
 * through static events added in OnEnable and removed in OnDisable, which also stops firing. Aim
 * angles and the target id are written into NetworkAgent, and slot changes, reloads and grenades
 * go through ActionsController.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The local player's control of its mech: moves it from the joystick's virtual axes, aims the
/// weapon platforms from the touch pad's, and fires, changes weapons and starts actions from the
/// ButtonsListener events. Auto-aim turns the aim onto an enemy near the crosshair, auto-fire
/// fires at it. Disabled, the mech is on autopilot (Ai).
/// </summary>
public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// In units per second: with sprint the default 5 becomes 7.5, and a speed effect of 0.5 halves
    /// that to 3.75.
    /// </summary>
    public float moveSpeed = 5f;
    public float sprintSpeedCoeff = 1.5f;
    public float maxLookAngleVertical = 30f;
    public float autoAimAngle = 15f;
    public float autoAimDistance = 60f;
    public float zoomDistance = 4f;

    public string moveAxisHorizontal = "h";
    public string moveAxisVertical = "v";
    public string lookAxisHorizontal = "Horizontal";
    public string lookAxisVertical = "Vertical";
    /// <summary>
    /// The orbital support's strikes, by the number the strike buttons send.
    /// </summary>
    public GameObject[] orbitalStrikes;

    /// <summary>
    /// Blocks auto-fire while an action runs; the fire button still fires.
    /// </summary>
    private bool actionRunning;
    private bool tempDisableAimAssist;
    private bool autoAim;
    private bool autoFire;
    private bool fireButtonPressed;
    /// <summary>
    /// The last value passed to StartFire, so StartFire is called only when firing starts or stops.
    /// </summary>
    private bool autoFiring;
    private bool zoomed;
    private bool sprint;
    private float lookSensitivity;
    private float speedEffect = 1f;
    private float lookAtDistance;
    private Vector2 recoil;

    private Transform myTransform;
    private Transform weaponPlatformHorizontal;
    private Transform weaponPlatformVertical;
    private Transform eyePoint;
    private WeaponManager weaponManager;
    private ActionsController actionsController;
    private NetworkAgent networkAgent;
    private ComponentFinder componentFinder;
    private SearchableCharacter aimTarget;

    public bool ActionRunning { get { return actionRunning; } set { actionRunning = value; } }

    public bool TempDisableAimAssist { get { return tempDisableAimAssist; } set { tempDisableAimAssist = value; } }

    /// <summary>
    /// How far the aim reaches before it hits something.
    /// </summary>
    public float LookAtDistance { get { return lookAtDistance; } }

    private void Awake()
    {
        myTransform = transform;
        componentFinder = GetComponent<ComponentFinder>();
        weaponPlatformHorizontal = componentFinder.WeaponPlatformHorizontal();
        weaponPlatformVertical = componentFinder.WeaponPlatformVertical();
        eyePoint = componentFinder.EyePoint();
        weaponManager = GetComponent<WeaponManager>();
        actionsController = GetComponent<ActionsController>();
        networkAgent = GetComponent<NetworkAgent>();
    }

    private void Start()
    {
        weaponManager.InitializePlayerWeaponManager(true, false);
    }

    private void OnEnable()
    {
        autoAim = SettingsManager.enableAutoAim;
        autoFire = SettingsManager.enableAutoFire;
        lookSensitivity = SettingsManager.lookSensitivity;

        SettingsManager.OnAutoAimSettingsChange += SetAutoAim;
        SettingsManager.OnAutoFireSettingsChange += SetAutoFire;
        SettingsManager.OnLookSensSettingsChange += SetLookSensitivity;
        ButtonsListener.OnPlayerWeaponFireAuto += FireButton;
        ButtonsListener.OnPlayerWeaponChange += WeaponChange;
        ButtonsListener.OnPlayerWeaponSwap += WeaponSwap;
        ButtonsListener.OnPlayerReload += Reload;
        ButtonsListener.OnPlayerGrenadeThrow += GrenadeThrow;
        ButtonsListener.OnPlayerZoom += Zoom;
        ButtonsListener.OnPlayerSprint += Sprint;
        ButtonsListener.OnPlayerWeaponSpecialFireAction += OrbitalStrike;
    }

    private void OnDisable()
    {
        SettingsManager.OnAutoAimSettingsChange -= SetAutoAim;
        SettingsManager.OnAutoFireSettingsChange -= SetAutoFire;
        SettingsManager.OnLookSensSettingsChange -= SetLookSensitivity;
        ButtonsListener.OnPlayerWeaponFireAuto -= FireButton;
        ButtonsListener.OnPlayerWeaponChange -= WeaponChange;
        ButtonsListener.OnPlayerWeaponSwap -= WeaponSwap;
        ButtonsListener.OnPlayerReload -= Reload;
        ButtonsListener.OnPlayerGrenadeThrow -= GrenadeThrow;
        ButtonsListener.OnPlayerZoom -= Zoom;
        ButtonsListener.OnPlayerSprint -= Sprint;
        ButtonsListener.OnPlayerWeaponSpecialFireAction -= OrbitalStrike;

        fireButtonPressed = false;
        autoFiring = false;
        if (weaponManager != null)
        {
            weaponManager.StartFire(false);
        }
    }

    private void Update()
    {
        Move();
        Aim();
        AutoAimAndFire();
        weaponManager.CheckFactFireStatus();
    }

    private void Move()
    {
        Vector3 input = new Vector3(CrossPlatformInputManager.GetAxis(moveAxisHorizontal), 0f, CrossPlatformInputManager.GetAxis(moveAxisVertical));
        // Clamped so diagonal input is not faster: (1, 0, 1) has length about 1.41 and becomes
        // about (0.71, 0, 0.71).
        input = Vector3.ClampMagnitude(input, 1f);
        if (input == Vector3.zero)
        {
            return;
        }
        float speed = moveSpeed * speedEffect * (sprint ? sprintSpeedCoeff : 1f);
        // Only the platform's yaw is used, so movement follows the aim horizontally and ignores
        // pitch.
        Quaternion lookYaw = Quaternion.Euler(0f, weaponPlatformHorizontal.eulerAngles.y, 0f);
        myTransform.position += lookYaw * input * speed * Time.deltaTime;
    }

    /// <summary>
    /// The touch pad's axes hold the total drag in degrees, so they map straight to the aim
    /// angles, at the default sensitivity of 0.5 one to one; recoil adds to them and wears off.
    /// </summary>
    private void Aim()
    {
        // Sensitivity 1 gives a factor of 2, so a 45-degree drag turns the aim 90 degrees.
        float sensitivity = lookSensitivity * 2f;
        float yaw = CrossPlatformInputManager.GetAxis(lookAxisHorizontal) * sensitivity + recoil.y;
        // The vertical axis is negated so dragging up gives a negative x angle, which looks up;
        // subtracting recoil.x kicks the aim up, and the clamp keeps the pitch within ±30 by
        // default.
        float pitch = Mathf.Clamp(-CrossPlatformInputManager.GetAxis(lookAxisVertical) * sensitivity - recoil.x, -maxLookAngleVertical, maxLookAngleVertical);
        // Recoil decays each frame by a share of deltaTime times 5, about 8% per frame at 60
        // frames per second.
        recoil = Vector2.Lerp(recoil, Vector2.zero, Time.deltaTime * 5f);

        // Yaw is set as a world rotation from the total drag, not added to the previous frame's
        // rotation.
        weaponPlatformHorizontal.rotation = Quaternion.Euler(0f, yaw, 0f);
        Transform pitchTransform = weaponPlatformVertical != null ? weaponPlatformVertical : weaponPlatformHorizontal;
        // Without a vertical platform the pitch goes onto the horizontal one, keeping its current
        // local yaw.
        pitchTransform.localRotation = Quaternion.Euler(pitch, weaponPlatformVertical != null ? 0f : pitchTransform.localEulerAngles.y, 0f);

        // localEulerAngles returns 0 to 360, so a pitch of -10 is sent as 350.
        networkAgent.WeaponPlatformHorizontallRotation = weaponPlatformHorizontal.localEulerAngles.y;
        networkAgent.WeaponPlatformVerticalRotation = pitchTransform.localEulerAngles.x;

        Transform origin = eyePoint != null ? eyePoint : pitchTransform;
        RaycastHit hit;
        // The ray starts one unit ahead along the aim, and the hit distance gets that unit back; a
        // miss gives twice autoAimDistance, 120 by default.
        lookAtDistance = Physics.Raycast(origin.position + pitchTransform.forward, pitchTransform.forward, out hit, autoAimDistance * 2f) ? hit.distance + 1f : autoAimDistance * 2f;
    }

    private void AutoAimAndFire()
    {
        // The target is searched again every frame, and LookAt then overrides the pitch Aim just
        // set.
        aimTarget = autoAim && !tempDisableAimAssist ? FindAimTarget() : null;
        Transform pitchTransform = weaponPlatformVertical != null ? weaponPlatformVertical : weaponPlatformHorizontal;
        if (aimTarget != null)
        {
            pitchTransform.LookAt(aimTarget.scTransform.position);
            networkAgent.LookAtTargetId = aimTarget.characterId;
        }
        else
        {
            networkAgent.LookAtTargetId = -1;
        }

        // Fires while the button is held, or with auto-fire on, a target found and no action
        // running.
        bool fire = fireButtonPressed || (autoFire && aimTarget != null && !actionRunning);
        if (fire != autoFiring)
        {
            autoFiring = fire;
            weaponManager.StartFire(fire);
        }
    }

    /// <summary>
    /// The enemy nearest to the aim line, within autoAimAngle of it and autoAimDistance away.
    /// </summary>
    private SearchableCharacter FindAimTarget()
    {
        Transform pitchTransform = weaponPlatformVertical != null ? weaponPlatformVertical : weaponPlatformHorizontal;
        SearchableCharacter best = null;
        // Starting at autoAimAngle means only targets strictly inside 15 degrees by default can
        // win.
        float bestAngle = autoAimAngle;
        foreach (SearchableCharacter sc in CharacterStats.searhableCharacters)
        {
            // Skips empty entries, the original team (not the Ai team), invisible characters and
            // this mech itself.
            if (sc == null || sc.scTeamId == networkAgent.TeamId || sc.IsInvisible || sc.gameObject == gameObject)
            {
                continue;
            }
            Vector3 toTarget = sc.scTransform.position - pitchTransform.position;
            if (toTarget.magnitude > autoAimDistance)
            {
                continue;
            }
            // The angle ignores height, so a target high above the crosshair still counts if it is
            // in line horizontally; the distance check is in 3D.
            float angle = Vector3.Angle(weaponPlatformHorizontal.forward, new Vector3(toTarget.x, 0f, toTarget.z));
            if (angle < bestAngle)
            {
                bestAngle = angle;
                best = sc;
            }
        }
        return best;
    }

    private void FireButton(bool fire)
    {
        fireButtonPressed = fire;
    }

    /// <summary>
    /// A weapon slot is changed through the weapon-change action; the ability and the drone start
    /// their own actions.
    /// </summary>
    public void WeaponChange(WeaponManager.WeaponType weaponType)
    {
        // The special ability and the drone start their actions and change no weapon slot.
        switch (weaponType)
        {
            case WeaponManager.WeaponType.SpecialAbility:
                actionsController.PerfromAction(ActionsController.ActionType.Ultimate, true);
                return;
            case WeaponManager.WeaponType.Drone:
                actionsController.PerfromAction(ActionsController.ActionType.Drone, true);
                return;
        }
        // Any slot other than primary or secondary maps to the special weapon; picking the slot
        // already active does nothing, so the change action is not replayed.
        int weaponNum = weaponType == WeaponManager.WeaponType.Primary ? weaponManager.primaryWeaponNum
            : weaponType == WeaponManager.WeaponType.Secondary ? weaponManager.secondaryWeaponNum : weaponManager.specialWeaponNum;
        if (weaponNum == weaponManager.ActiveWeaponNum)
        {
            return;
        }
        weaponManager.WeaponChange(weaponType);
        actionsController.PerfromAction(ActionsController.ActionType.WeaponChange, true);
        // Resetting it makes the next AutoAimAndFire call StartFire again if firing should go on
        // after the change.
        autoFiring = false;
    }

    private void WeaponSwap(bool right)
    {
        WeaponManager.WeaponType[] slots = { WeaponManager.WeaponType.Primary, WeaponManager.WeaponType.Secondary, WeaponManager.WeaponType.Special };
        // Slot 0 is primary, 1 secondary, 2 special; adding 2 steps back by one, so from primary a
        // left swap gives (0 + 2) % 3 = 2, the special weapon.
        int current = weaponManager.ActiveWeaponNum == weaponManager.secondaryWeaponNum ? 1 : weaponManager.ActiveWeaponNum == weaponManager.specialWeaponNum ? 2 : 0;
        WeaponChange(slots[(current + (right ? 1 : 2)) % 3]);
    }

    private void Reload()
    {
        actionsController.PerfromAction(ActionsController.ActionType.Reload, true);
    }

    private void GrenadeThrow()
    {
        actionsController.PerfromAction(ActionsController.ActionType.GrenadeThrow, true);
    }

    private void Zoom()
    {
        // A toggle; 0 is sent when zoom turns off.
        zoomed = !zoomed;
        CameraPositionController cameraPositionController = componentFinder.CameraPositionController();
        if (cameraPositionController != null)
        {
            cameraPositionController.SetControlZoom(zoomed ? zoomDistance : 0f);
        }
    }

    private void Sprint()
    {
        // A toggle that stays on until pressed again.
        sprint = !sprint;
        if (componentFinder.playerAnimationControl != null)
        {
            componentFinder.playerAnimationControl.SetSprint(sprint);
        }
    }

    /// <summary>
    /// Calls the strike down on the ground where the player aims.
    /// </summary>
    private void OrbitalStrike(int strikeNum)
    {
        // The target lies along the vertical platform's aim at the raycast distance, then is
        // flattened to the mech's height; strikeNum indexes orbitalStrikes.
        Vector3 target = eyePoint.position + weaponPlatformVertical.forward * lookAtDistance;
        target.y = myTransform.position.y;
        GameObject strike = networkAgent.ClientSpawn(orbitalStrikes[strikeNum].name, false, target, weaponPlatformHorizontal.rotation);
        strike.GetComponent<Bullet>().SetBullet(networkAgent.PlayerId, networkAgent.TeamId, 0f, 0f, -1);
    }

    /// <summary>
    /// x kicks the aim up, y to the side.
    /// </summary>
    public void VisualizeRecoil(Vector2 recoilValues)
    {
        // Kicks add up over shots; the side kick is random in both directions, so (2, 1) adds 2 to
        // x and a value from -1 to 1 to y.
        recoil.x += recoilValues.x;
        recoil.y += Random.Range(-recoilValues.y, recoilValues.y);
    }

    /// <summary>
    /// A speed multiplier, as a freeze applies it: 1 is normal speed.
    /// </summary>
    public void SetSpeedEffect(float speedCoeff)
    {
        // Multiplies only movement speed; aim and fire are unchanged.
        speedEffect = speedCoeff;
    }

    private void SetAutoAim(bool enabled)
    {
        autoAim = enabled;
    }

    private void SetAutoFire(bool enabled)
    {
        autoFire = enabled;
    }

    private void SetLookSensitivity(float sens)
    {
        lookSensitivity = sens;
    }
}
