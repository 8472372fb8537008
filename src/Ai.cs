/*
 * Runs an AI-driven combat character. It picks a target from a shared list of searchable
 * characters, steers a NavMeshAgent toward or around it, turns a weapon platform onto a predicted
 * aim point and fires once the aim is close enough. OnEnable resets speeds and starts
 * FindNetworkAgent, which two frames later decides whether this instance is locally controlled. If
 * it is, ThinkCoroutine starts and runs target search and destination updates in timed cycles;
 * AimCooldown always starts and aims every frame. Under local control, the chosen target id, aim
 * compensation and platform angles are written to the NetworkAgent; under remote control
 * AimCooldown reads them back and replays them. The coroutines pass work to each other through
 * shared fields such as targetTransform, distanceToTarget, canSeeTarget and the corrected target
 * positions, not through arguments.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Ai : TerraKnightForce.TKFCharacterController
{
    /// <summary>
    /// When set, AimCooldown places the body above the NavMeshAgent's transform each frame, at a
    /// smoothed height between zero and flyerMaxHeightOffset.
    /// </summary>
    public bool isFlyer;
    /// <summary>
    /// With this set, and the nearest enemy within 50 units, FindNewTarget takes the
    /// lowest-priority enemy that has a clear line of sight instead of the plain nearest one.
    /// </summary>
    public bool advancedAi;
    /// <summary>
    /// When set, ThinkCoroutine skips its first destination update each cycle, and
    /// SetTargetPosition keeps steering to a random point beside the target instead of stopping or
    /// retreating.
    /// </summary>
    public bool alwaysMove;
    /// <summary>
    /// On a single-platform rig, aim points are flattened to the platform's own height so it only
    /// yaws; with no target it turns toward the flattened moving direction.
    /// </summary>
    public bool rotateOnlyHorizontal;
    /// <summary>
    /// When set, FindNewTarget picks wounded teammates by health fraction and distance instead of
    /// choosing enemies.
    /// </summary>
    public bool healer;
    /// <summary>
    /// Only candidates within this distance are considered. Healer mode overwrites it with
    /// shootRadius or 25 on every search.
    /// </summary>
    public float scanRadius;
    /// <summary>
    /// Aiming and firing happen only within this distance. It also scales retreat offsets and
    /// decides maxFindNewTargetIterations in OnEnable.
    /// </summary>
    public float shootRadius;
    /// <summary>
    /// The agent stops when a visible target is within 80% of this. OnEnable replaces a zero value
    /// with shootRadius.
    /// </summary>
    public float stopRadius;
    /// <summary>
    /// Zero turns retreating off. Above zero, a target closer than this makes SetTargetPosition
    /// steer away from it.
    /// </summary>
    public float minRadius;
    /// <summary>
    /// Speed of full rotation of characters platforms, degrees per second
    /// </summary>
    public float rotationSpeed;
    /// <summary>
    /// Below 1, each axis of the aim point gets a random offset in ±(1 - accuracy) times the
    /// distance. For example, 0.8 at 30 units gives up to ±6 units per axis.
    /// </summary>
    public float accuracy = 1.0f;
    public bool autoWeaponChange;
    /// <summary>
    /// ThinkCoroutine draws a new target height in the range [0, this) at the end of each cycle.
    /// </summary>
    public float flyerMaxHeightOffset = 3.0f;
    /// <summary>
    /// This is the base length of each of the two waits in a think cycle. It is multiplied by 1.5
    /// when the last nearest-candidate distance is 30 to 40, and by 2 beyond 40.
    /// </summary>
    public float thinkCooldownTime = 0.3f;
    /// <summary>
    /// Firing continues only while the angle between the weapon platform and the direction to the
    /// aim point is below this many degrees.
    /// </summary>
    public float angelToShoot = 15f;
    [SerializeField]
    private bool protector;
    [SerializeField]
    private int activeVeaponNum;
    private int lastActiveVeaponNum;
    [SerializeField]
    private int lookAtActorId;
    private int lookAtActorIdFrameAgo;
    /// <summary>
    /// This is read from the NavMeshAgent in FindComponents. OnEnable and OnDisable restore the
    /// speed to it.
    /// </summary>
    private float originalMovingSpeed;
    /// <summary>
    /// SlowDown scales from this value. SlowDownProtector rewrites it, so its halving carries over
    /// into later SlowDown calls.
    /// </summary>
    private float regularMovingSpeed;
    /// <summary>
    /// This holds either rotationSpeedFar (rotationSpeed) or rotationSpeedClose (twice that), as
    /// chosen by AutoWeaponChange.
    /// </summary>
    private float rotationSpeedCorrect;
    private float rotationSpeedFar;
    private float rotationSpeedClose;
    /// <summary>
    /// This is rotationSpeed capped at 25 and only scales the idle turn toward the moving
    /// direction.
    /// </summary>
    private float rotationSpeedNoTarget;
    private float accuracyCoeff;
    private float heightOffset;
    private float targetHeightOffset;
    private NetworkAgent networkAgent;
    private WeaponManager weaponManager;
    private bool shooting;
    private bool activeShootingState;
    private bool slownedDown;
    private bool canSeeTarget;
    /// <summary>
    /// This stays true until FindNetworkAgent reads the NetworkAgent, or permanently if there is
    /// none.
    /// </summary>
    private bool localControl = true;
    /// <summary>
    /// This is true only while a target is engaged. GetFuturePosition applies lead and the accuracy
    /// offset only then.
    /// </summary>
    private bool calculateDirection;
    /// <summary>
    /// This is true when a vertical platform exists: the horizontal platform then yaws and the
    /// vertical one pitches. Otherwise one platform does both.
    /// </summary>
    private bool weaponPlatformSplitRotation;
    /// <summary>
    /// This is set when ThinkCoroutine starts and cleared only when CheckLocalControl stops it, so
    /// a second think loop is not started on top of a running one.
    /// </summary>
    private bool thinkCooldownCorRunning;
    private DroneFormationHelper dph;
    private SearchableCharacter searchableCharacter;
    private SearchableCharacter targetSearchabelCharacter;
    private Transform nmaToFollow;
    private ComponentFinder cf;
    private float myMaxSpeed;
    private float targetDistance;
    private float distanceToTarget;
    private float x;
    private float y;
    private float distanceToTargetFrameAgo;
    private float walkTimeToTarget;
    private float shellTimeToTarget;
    private float rs;
    private float randomRot;
    private float angleToTarget;
    private float timeToComplete;
    private float donePercentage;
    private float distance;
    private float shellSpeed;
    private float distanceToPlane;
    private float weaponPlatformVerticalAngle;
    private float weaponPlatformHorizontalAngle;
    private float speedCoeff;
    private int myTeamId;
    private int myPlayerId;
    /// <summary>
    /// This counts think cycles spent with a target. Once it exceeds maxFindNewTargetIterations,
    /// the target is searched for again.
    /// </summary>
    private int findNewTagretIterations;
    private int maxFindNewTargetIterations;
    private NavMeshAgent navMeshAgent = null;
    private RaycastHit hit;
    private Quaternion rotationToTarget;
    private Vector3 targetSpeed;
    private Vector3 targetPositionCorrected;
    private Vector3 targetPositionCorrectedWalk;
    private Vector3 rotationToTargetV3;
    private Vector3 directionToTarget;
    /// <summary>
    /// This is the previous frame's target position. GetFuturePosition turns the difference into a
    /// velocity in units per second.
    /// </summary>
    private Vector3 targetOneFrameAgoPosition = Vector3.zero;
    private Vector3 virtualLookAt;
    private Vector3 randomPos;
    private Vector3 tp;
    private Vector3 accuracyCoefficient;
    private Vector3 myPosition;
    /// <summary>
    /// This is the previous frame's own position. The difference gives a per-frame moving
    /// direction, not a per-second velocity.
    /// </summary>
    private Vector3 myOneFrameAgoPosition = Vector3.zero;
    private Vector3 myMovingDirection;
    private Vector3 planePoint;
    private Vector3 v3;
    private Vector3 lastNmaPos;
    /// <summary>
    /// This marker is moved along its local z to the current aim distance, or to 50 with nothing
    /// engaged. Its local position is sent as aim compensation when no target id is set.
    /// </summary>
    private Transform factLookAt;
    private Transform targetTransform;
    private Transform target;
    private Transform protectableObjectTransform;
    private Transform myTransform;
    private Transform weaponPlatformBase;
    private Transform weaponPlatformHorizontal;
    private Transform weaponPlatformVertical;
    private Transform eyePoint;
    private Bounds targetBounds;
    private Quaternion weaponPlatformRotation;
    private Quaternion qWPhorizontal;
    private Quaternion qWPVertical;
    private Quaternion qWPVerticalStart;
    /// <summary>
    /// This is the shared CharacterStats list, read in place and not owned here.
    /// searchableCharactersSort is a per-search scratch list that FindNewTarget clears every time.
    /// </summary>
    private List<SearchableCharacter> searchableCharacters = new List<SearchableCharacter>();
    private List<SearchableCharacter> searchableCharactersSort = new List<SearchableCharacter>();
    private Coroutine thinkCoroutine;
    private Coroutine findNewTargetCoroutine;
    /// <summary>
    /// Raycasts in CanSeeTarget hit only layers 0, 8, 9 and 19; anything else neither blocks nor
    /// counts as the target.
    /// </summary>
    private int layerMask = (1 << 0) + (1 << 8) + (1 << 9) + (1 << 19);

    public bool Protector
    {
        get { return protector; }
        set { protector = value; }
    }
    public float MaxSpeed
    {
        get { return myMaxSpeed; }
    }

    public Vector3 TargetPositionCorrected
    {
        get { return targetPositionCorrected; }
    }
    /// <summary>
    /// This scales from regularMovingSpeed, not from the current speed, so repeated calls do not
    /// compound. For example, regular 10 gives 6 when slowed and 10 when restored. The agent's
    /// speed is updated only if an agent exists.
    /// </summary>
    public void SlowDown(bool slowDown)//Affects on drones 
    {
        if (slowDown)
        {
            myMaxSpeed = regularMovingSpeed * 0.6f;
        }
        else
        {
            myMaxSpeed = regularMovingSpeed;
        }
        if (navMeshAgent != null)
            navMeshAgent.speed = myMaxSpeed;
    }
    /// <summary>
    /// The early return keeps repeated calls from doing anything. Because regularMovingSpeed is
    /// rewritten too, an original speed of 10 becomes 5 here, and a later SlowDown(true) then gives
    /// 3.
    /// </summary>
    private void SlowDownProtector(bool slowDown)//Affects on drones 
    {
        if (slownedDown == slowDown)
        {
            return;
        }

        if (slowDown)
        {
            myMaxSpeed = originalMovingSpeed * 0.5f;
            slownedDown = true;
        }
        else
        {
            myMaxSpeed = originalMovingSpeed;
            slownedDown = false;
        }
        regularMovingSpeed = myMaxSpeed;
        if (navMeshAgent != null)
            navMeshAgent.speed = myMaxSpeed;
    }
    private void Awake()
    {
        FindComponents();
    }
    /// <summary>
    /// This acts only for the local owner and only when the mode actually changes. Turning
    /// protection off drops the protected transform and applies the halved protector speed.
    /// </summary>
    public void SetDroneMode(bool defenciveMode)
    {
        if (!localControl)
            return;
        // Only the player whose id matches PlayerSpawner.PlayerId may switch this drone's mode.
        if (networkAgent.PlayerId != PlayerSpawner.PlayerId)
            return;
        if (protector == defenciveMode)
            return;
        if (defenciveMode)
        {
            protector = true;
        }
        else
        {
            protector = false;
            protectableObjectTransform = null;
            SlowDownProtector(true);
        }
    }
    /// <summary>
    /// Nothing happens unless the NetworkAgent's LocalControl differs from the cached flag. Gaining
    /// control snaps the body onto the NavMesh, restarts thinking and applies the current
    /// DroneModeControl mode. Losing control stops thinking, disables the agent, clears targets and
    /// stops fire, so remote replay in AimCooldown takes over.
    /// </summary>
    public void CheckLocalControl()
    {
        if (localControl == networkAgent.LocalControl)
            return;
        localControl = networkAgent.LocalControl;
        if (localControl)
        {
            if (navMeshAgent != null)
            {
                NavMeshHit hit;

                // This searches up to 200 units away and lifts the found point by baseOffset, so
                // the body sits where the agent expects it.
                if (NavMesh.SamplePosition(myTransform.position, out hit, 200.0f, NavMesh.AllAreas))
                {
                    Vector3 pos = new Vector3(hit.position.x, hit.position.y + navMeshAgent.baseOffset, hit.position.z);
                    myTransform.position = pos;
                }
                else
                    Debug.LogError("Could not find position on NavMesh!");

                // Disabling and re-enabling makes the agent re-attach to the NavMesh at the moved
                // position.
                navMeshAgent.enabled = false;
                navMeshAgent.enabled = true;
            }
            if (!thinkCooldownCorRunning || thinkCoroutine == null)
            {
                thinkCoroutine = StartCoroutine(ThinkCoroutine());
            }
            SetDroneMode(DroneModeControl.DefenceMode);
        }
        else
        {
            if (thinkCooldownCorRunning)
            {
                thinkCooldownCorRunning = false;
                StopCoroutine(thinkCoroutine);
            }
            if (navMeshAgent != null)
                navMeshAgent.enabled = false;
            // Resetting lookAtActorIdFrameAgo forces the remote branch of AimCooldown to resolve
            // the next received target id from scratch.
            targetTransform = null;
            lookAtActorIdFrameAgo = -1;
            protectableObjectTransform = null;
            StartFire(false);
        }
    }
    /// <summary>
    /// Each cycle does four things. It refreshes distance and visibility for the current target and
    /// picks a wait length. It optionally sets a destination, waits, then searches and sets a
    /// destination. It waits again and finally rolls a new flyer height. Until a target has first
    /// been seen, maxCdTime is 0, both waits end at once, and a cycle takes one frame. With
    /// thinkCooldownTime 0.3 and a last nearest distance of 45, each wait is 0.6 s and a cycle
    /// lasts about 1.2 s.
    /// </summary>
    private IEnumerator ThinkCoroutine()
    {
        thinkCooldownCorRunning = true;
        float maxCdTime = 0f;
        float curCdTime = 0f;
        while (true)
        {
            yield return null;
            if (targetTransform != null)
            {
                distance = Vector3.Distance(targetTransform.position, myTransform.position);
                // canSeeTarget is refreshed only here, so AimCooldown and SetTargetPosition work
                // from a value up to one cycle old.
                canSeeTarget = CanSeeTarget(targetTransform);
                // This branches on targetDistance, the nearest-candidate distance stored by the
                // last FindNewTarget, not on the fresh distance computed above.
                if (targetDistance > 40)
                {
                    maxCdTime = thinkCooldownTime * 2;
                }
                else if (targetDistance >= 30)
                {
                    maxCdTime = thinkCooldownTime * 1.5f;
                }
                else
                {
                    maxCdTime = thinkCooldownTime;
                }
            }
            if (!alwaysMove)
                SetTargetPosition();
            curCdTime = 0f;
            while (curCdTime < maxCdTime)
            {
                yield return null;
                curCdTime += Time.deltaTime;
            }
            LookForNewTarget();
            SetTargetPosition();
            curCdTime = 0f;
            while (curCdTime < maxCdTime)
            {
                yield return null;
                curCdTime += Time.deltaTime;
            }
            targetHeightOffset = Random.Range(0f, flyerMaxHeightOffset);
        }
    }
    /// <summary>
    /// Without a target, a search starts on every call. With a target, the counter climbs once per
    /// call and a new search starts when it exceeds the maximum. With a maximum of 3, the target is
    /// re-evaluated every fourth cycle; with 1, every second cycle. A protector with nothing to
    /// protect is slowed while it searches, and returns to full speed once it has something to
    /// protect.
    /// </summary>
    private void LookForNewTarget()
    {
        if (targetTransform == null)
        {
            findNewTargetCoroutine = StartCoroutine(FindNewTarget());
            findNewTagretIterations = 0;
        }
        else
        {
            if (findNewTagretIterations > maxFindNewTargetIterations)
            {
                findNewTargetCoroutine = StartCoroutine(FindNewTarget());
                findNewTagretIterations = 0;
            }
            findNewTagretIterations++;
        }
        if (protector)
        {
            if (protectableObjectTransform == null)
            {
                SlowDownProtector(true);
                protectableObjectTransform = FindProtectableTarget();
            }
            else
            {
                SlowDownProtector(false);
            }
        }
    }
    public bool CalculateDirection
    {
        get
        {
            return calculateDirection;
        }
    }
    /// <summary>
    /// This runs every frame under local control before aiming. It updates both velocities and the
    /// distance to the target minus half the target's bounds depth. From these it derives two
    /// predicted points: one for the weapon and one for walking.
    /// </summary>
    private void GetFuturePosition()
    {
        myPosition = myTransform.position;
        myMovingDirection = myPosition - myOneFrameAgoPosition;
        myOneFrameAgoPosition = myPosition;

        if (targetTransform == null)
            return;
        
        distanceToTargetFrameAgo = distanceToTarget;
        targetSpeed = (targetTransform.position - targetOneFrameAgoPosition) / Time.deltaTime;
        targetOneFrameAgoPosition = targetTransform.position;
        distanceToTarget = Vector3.Distance(targetTransform.position, myTransform.position) - targetBounds.size.z / 2;
        if (factLookAt != null)
            factLookAt.localPosition = new Vector3(0f, 0f, distanceToTarget);
        targetPositionCorrected = targetTransform.position;
        if (calculateDirection)
        {
            if (shellSpeed == 0f)
            {
                targetPositionCorrected = targetTransform.position;
            }
            else
            {
                // The lead time is distance times (distance / last distance)^3, divided by shell
                // speed, so a closing target gets less lead. With 30 units both frames and
                // shellSpeed 60, that is 0.5 s, and a target moving 4 units/s sideways is aimed at
                // 2 units ahead. The height stays at the target's own.
                shellTimeToTarget = (distanceToTarget) * Mathf.Pow((distanceToTarget) / (distanceToTargetFrameAgo), 3) / shellSpeed;
                targetPositionCorrected = targetTransform.position + targetSpeed * shellTimeToTarget;
                targetPositionCorrected.y = targetTransform.position.y;
            }
            if (accuracy < 1.0f)
            {
                // The random vector drawn in SetTargetPosition is scaled by distance, so the
                // spread in units grows with range.
                targetPositionCorrected += (distanceToTarget) * accuracyCoefficient;
            }
        }
        
        // The walk lead uses half the target's velocity over the time this character would need at
        // top speed. At 20 units and speed 5 that is 4 s, so a 4 units/s target is led by 8 units.
        walkTimeToTarget = distanceToTarget / myMaxSpeed;
        targetPositionCorrectedWalk = targetTransform.position + 0.5f * targetSpeed * walkTimeToTarget;
        targetPositionCorrectedWalk.y = targetTransform.position.y;
    }

    /// <summary>
    /// This waits two frames so FindNetworkAgent's setup is done, then aligns the platform with the
    /// body. After that, every frame, it handles flyer height and fire status, then either replays
    /// the owner's aim (remote) or computes aim and fire and publishes it (local).
    /// </summary>
    private IEnumerator AimCooldown()
    {
        yield return null;
        yield return null;
        weaponPlatformHorizontal.rotation = myTransform.rotation;

        while (true)
        {
            yield return null;
            if (isFlyer)
            {
                heightOffset = Mathf.Lerp(heightOffset, targetHeightOffset, Time.deltaTime * 0.5f);
                lastNmaPos = nmaToFollow.position;
                // Moving the body may also move the agent's transform. Writing the saved position
                // back keeps the agent at its own NavMesh position, with only the body raised.
                myTransform.position = lastNmaPos + new Vector3(0f, heightOffset, 0f);
                nmaToFollow.position = lastNmaPos;
            }
            weaponManager.CheckFactFireStatus();
            if (!localControl)//remote player
            {
                lookAtActorId = networkAgent.LookAtTargetId;
                // An id of -1 means the owner is not aiming at anyone, so the replicated platform
                // angles are applied directly.
                if (lookAtActorId == -1)//look forward straight
                {
                    weaponPlatformHorizontalAngle = networkAgent.WeaponPlatformHorizontallRotation;
                    weaponPlatformVerticalAngle = networkAgent.WeaponPlatformVerticalRotation;
                    if (weaponPlatformSplitRotation)
                    {
                        // A factor of deltaTime × 50 is about 0.83 per frame at 60 fps, so the
                        // remote platform catches up almost at once.
                        weaponPlatformHorizontal.localRotation = Quaternion.Lerp(weaponPlatformHorizontal.localRotation, Quaternion.Euler(0f, weaponPlatformHorizontalAngle, 0f), Time.deltaTime * 50);
                        weaponPlatformVertical.localRotation = Quaternion.Lerp(weaponPlatformVertical.localRotation, Quaternion.Euler(weaponPlatformVerticalAngle, 0f, 0f), Time.deltaTime * 50);
                    }
                    else
                    {
                        weaponPlatformRotation = Quaternion.Euler(new Vector3(weaponPlatformVerticalAngle, weaponPlatformHorizontalAngle, 0));
                        weaponPlatformHorizontal.localRotation = Quaternion.Lerp(weaponPlatformHorizontal.localRotation, weaponPlatformRotation, Time.deltaTime * 100f);
                    }
                    if (factLookAt != null)
                    {
                        factLookAt.localPosition = new Vector3(0f, 0f, 50f);
                    }
                }
                else//look at player
                {
                    // The id is resolved to a transform only when it changes. The lookup is a
                    // linear scan of the shared list, and an id that is not found leaves no
                    // target.
                    if (lookAtActorId != lookAtActorIdFrameAgo)
                    {
                        targetTransform = null;
                        for (int j = 0; j < searchableCharacters.Count; j++)
                        {
                            searchableCharacter = searchableCharacters[j];
                            if (searchableCharacter.characterId ==lookAtActorId)
                            {
                                targetTransform = searchableCharacter.scTransform;
                                break;
                            }
                        }
                        lookAtActorIdFrameAgo = lookAtActorId;
                    }
                    if (targetTransform != null)
                    {
                        // The owner sends the target position minus its actual aim point.
                        // Subtracting that here reproduces where the owner was really pointing,
                        // not the target's centre.
                        virtualLookAt = targetTransform.position - networkAgent.LookAtTargetIdCompensationV3;
                        RotateWpToTargetPos(virtualLookAt);
                        if (factLookAt != null)
                        {
                            factLookAt.localPosition = new Vector3(0f, 0f, Vector3.Distance(weaponPlatformHorizontal.position, virtualLookAt));
                        }
                    }
                    else if (factLookAt != null)
                        factLookAt.localPosition = new Vector3(0f, 0f, 50f);
                }
                activeVeaponNum = networkAgent.ActiveVeaponNum;
                if (lastActiveVeaponNum != activeVeaponNum)
                {
                    WeaponChange(activeVeaponNum);
                    lastActiveVeaponNum = activeVeaponNum;
                }
            }
            else //local player
            {
                GetFuturePosition();
                if (targetTransform == null)//no target
                {
                    ResetTargetId();
                    if (factLookAt != null)
                    {
                        factLookAt.localPosition = new Vector3(0f, 0f, 50f);
                    }
                    calculateDirection = false;
                    StartFire(false);
                    if (protectableObjectTransform == null)
                    {
                        // This is the idle sweep, turning around the base's up axis at a third of
                        // rotationSpeedCorrect in degrees per second.
                        weaponPlatformHorizontal.RotateAround(weaponPlatformHorizontal.position, weaponPlatformBase.up, (Time.deltaTime * rotationSpeedCorrect / 3f));
                    }
                    else
                    {
                        weaponPlatformHorizontal.rotation = Quaternion.Slerp(weaponPlatformHorizontal.rotation, protectableObjectTransform.rotation, Time.deltaTime);
                    }
                }
                else if (distanceToTarget <= shootRadius && canSeeTarget)//a target exists
                {
                    calculateDirection = true;
                    AutoWeaponChange();
                    virtualLookAt = Vector3.zero;
                    RotateWpToTargetPos(targetPositionCorrected);
                    if (weaponPlatformSplitRotation)
                    {
                        // This point lies along the barrel's forward at the target's distance, so
                        // target position minus this point measures the current aim error that is
                        // sent at 472.
                        virtualLookAt = weaponPlatformVertical.position + (targetTransform.position - weaponPlatformVertical.position).magnitude * weaponPlatformVertical.forward;
                    }
                    else
                    {
                        virtualLookAt = weaponPlatformHorizontal.position + (targetTransform.position - weaponPlatformHorizontal.position).magnitude * weaponPlatformHorizontal.forward;
                    }
                    // angleToTarget was set by RotateWpToTargetPos this frame. Fire starts or
                    // stops on every frame as the aim drifts across angelToShoot.
                    if (Mathf.Abs(angleToTarget) < angelToShoot)
                    {
                        StartFire(true);
                    }
                    else
                    {
                        StartFire(false);
                    }
                    // This publishes the id chosen by FindNewTarget so remote copies resolve the
                    // same target.
                    SetTargetId(lookAtActorId);
                    networkAgent.LookAtTargetIdCompensationV3 = targetTransform.position - virtualLookAt;
                }
                else //target is far away or not visible
                {
                    calculateDirection = false;
                    StartFire(false);
                    ResetTargetId();
                    if (protectableObjectTransform == null)
                    {
                        // When standing still, the platform's own forward is used so the aim point
                        // never collapses onto the platform position.
                        if (myMovingDirection == Vector3.zero)
                        {
                            myMovingDirection = weaponPlatformHorizontal.forward;
                        }
                        targetPositionCorrected = weaponPlatformHorizontal.position + myMovingDirection.normalized;
                    }
                    else
                    {
                        targetPositionCorrected = weaponPlatformHorizontal.position + protectableObjectTransform.forward;
                    }
                    if (weaponPlatformSplitRotation) // systematically guns
                    {
                        // Projecting the aim point onto the base's plane gives a yaw-only
                        // direction for the horizontal platform, while the vertical platform eases
                        // back to level.
                        distanceToPlane = Vector3.Dot(weaponPlatformBase.up, targetPositionCorrected - weaponPlatformHorizontal.position);
                        planePoint = targetPositionCorrected - weaponPlatformBase.up * distanceToPlane;
                        qWPhorizontal = Quaternion.LookRotation(planePoint - weaponPlatformHorizontal.position, weaponPlatformBase.up);
                        v3 = new Vector3(0f, distanceToPlane, (planePoint - weaponPlatformVertical.position).magnitude);
                        weaponPlatformHorizontal.rotation = Quaternion.RotateTowards(weaponPlatformHorizontal.rotation, qWPhorizontal, rotationSpeed * Time.deltaTime);
                        if (weaponPlatformSplitRotation)
                        {
                            weaponPlatformVertical.localRotation = Quaternion.Lerp(weaponPlatformVertical.localRotation, Quaternion.identity, Time.deltaTime * 5f);
                        }
                    }
                    else//guns on one horizontal platform
                    {
                        if (protectableObjectTransform == null)
                        {
                            if (rotateOnlyHorizontal)
                            {
                                myMovingDirection.y = 0;
                                qWPhorizontal = Quaternion.LookRotation(myMovingDirection, weaponPlatformHorizontal.up);
                                weaponPlatformHorizontal.rotation = Quaternion.RotateTowards(weaponPlatformHorizontal.rotation, qWPhorizontal, Time.deltaTime * rotationSpeed);
                            }
                            else
                            {
                                weaponPlatformHorizontal.forward = Vector3.Lerp(weaponPlatformHorizontal.forward, myMovingDirection.normalized, Time.deltaTime * rotationSpeedNoTarget * 0.1f);
                            }
                        }
                        else
                        {
                            weaponPlatformHorizontal.rotation = Quaternion.Slerp(weaponPlatformHorizontal.rotation, protectableObjectTransform.rotation, Time.deltaTime * 5f);
                        }
                    }
                }
                // Remote copies read these angles as local Euler values. Split rigs send pitch
                // from the vertical platform and yaw from the horizontal one; single rigs send
                // both from the horizontal platform.
                if (networkAgent != null)
                {

                    if (weaponPlatformSplitRotation) // systematically guns
                    {
                        networkAgent.WeaponPlatformVerticalRotation = weaponPlatformVertical.localEulerAngles.x;
                        networkAgent.WeaponPlatformHorizontallRotation = weaponPlatformHorizontal.localEulerAngles.y;
                    }
                    else
                    {
                        networkAgent.WeaponPlatformVerticalRotation = weaponPlatformHorizontal.localEulerAngles.x;
                        networkAgent.WeaponPlatformHorizontallRotation = weaponPlatformHorizontal.localEulerAngles.y;
                    }
                    if (factLookAt != null && networkAgent.LookAtTargetId == -1)
                    {
                        // With no target engaged, the compensation carries the look-at marker's
                        // local position; an engaged target keeps the one set above.
                        networkAgent.LookAtTargetIdCompensationV3 = factLookAt.localPosition;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Remote copies turn 50 times faster so they keep up with replicated targets. Both paths leave
    /// angleToTarget set for the firing check in AimCooldown.
    /// </summary>
    private void RotateWpToTargetPos(Vector3 _targetCoordinates)
    {
        speedCoeff = localControl ? 1f : 50;
        if (weaponPlatformSplitRotation) //systematically guns
        {
            directionToTarget = (_targetCoordinates - weaponPlatformVertical.position).normalized;
            rotationToTarget = Quaternion.LookRotation(directionToTarget, weaponPlatformVertical.up);
            angleToTarget = Quaternion.Angle(weaponPlatformVertical.rotation, rotationToTarget);
            // Yaw comes from projecting the target onto the base plane. Pitch comes from a local
            // vector of (0, height above the plane, horizontal distance): a target 5 units up and
            // 20 across gives about 14 degrees.
            distanceToPlane = Vector3.Dot(weaponPlatformBase.up, _targetCoordinates - weaponPlatformHorizontal.position);
            planePoint = _targetCoordinates - weaponPlatformBase.up * distanceToPlane;
            qWPhorizontal = Quaternion.LookRotation(planePoint - weaponPlatformHorizontal.position, weaponPlatformBase.up);
            v3 = new Vector3(0f, distanceToPlane, (planePoint - weaponPlatformVertical.position).magnitude);
            qWPVertical = Quaternion.LookRotation(v3);
            weaponPlatformHorizontal.rotation = Quaternion.RotateTowards(weaponPlatformHorizontal.rotation, qWPhorizontal, rotationSpeed * Time.deltaTime * speedCoeff);
            // Pitch is applied only while the wanted pitch is within 45 degrees of the pitch
            // captured in OnEnable; beyond that the barrel holds its angle.
            if (Quaternion.Angle(qWPVerticalStart, qWPVertical) <= 45f)
            {
                weaponPlatformVertical.localRotation = Quaternion.RotateTowards(weaponPlatformVertical.localRotation, qWPVertical, rotationSpeed * Time.deltaTime * speedCoeff);
            }
        }
        else
        {
            if (rotateOnlyHorizontal)
            {
                _targetCoordinates.y = weaponPlatformHorizontal.position.y;
            }
            directionToTarget = _targetCoordinates - weaponPlatformHorizontal.position;
            rotationToTarget = Quaternion.LookRotation(directionToTarget);
            angleToTarget = Quaternion.Angle(weaponPlatformHorizontal.rotation, rotationToTarget);
            // The time to finish grows with angle^0.7, so large turns run proportionally faster.
            // For 90 degrees at rotationSpeedCorrect 90 this is about 0.26 s, and a 0.02 s frame
            // covers about 8% of the remaining turn.
            timeToComplete = Mathf.Pow(angleToTarget, 0.7f) / (rotationSpeedCorrect * speedCoeff);
            donePercentage = Mathf.Min(1.0f, Time.deltaTime / timeToComplete);
            weaponPlatformHorizontal.rotation = Quaternion.Slerp(weaponPlatformHorizontal.rotation, rotationToTarget, donePercentage);
        }
    }
    /// <summary>
    /// Below a third of shootRadius (10 units for a radius of 30), this selects the secondary
    /// weapon and doubled turn speed; otherwise it selects the primary weapon and base speed. The
    /// active number is then read back from the NetworkAgent.
    /// </summary>
    private void AutoWeaponChange()
    {
        if (!autoWeaponChange)
            return;
        if (distanceToTarget < shootRadius / 3f)
        {
            rotationSpeedCorrect = rotationSpeedClose;
            if (activeVeaponNum != weaponManager.secondaryWeaponNum)
            {
                WeaponChange(weaponManager.secondaryWeaponNum);
            }
            activeVeaponNum = networkAgent.ActiveVeaponNum;
        }
        else
        {
            rotationSpeedCorrect = rotationSpeedFar;
            if (activeVeaponNum != weaponManager.primaryWeaponNum)
            {
                WeaponChange(weaponManager.primaryWeaponNum);
            }
            activeVeaponNum = networkAgent.ActiveVeaponNum;
        }
    }
    /// <summary>
    /// The accuracy vector is redrawn on every call, which happens up to twice per think cycle.
    /// Nothing is steered without an agent, or when there is neither a target nor something to
    /// protect. A disabled agent is re-enabled before a destination is set.
    /// </summary>
    private void SetTargetPosition()
    {
        if (accuracy < 1.0f)
        {
            accuracyCoeff = 1.0f - accuracy;
            accuracyCoefficient = new Vector3(Random.Range(-accuracyCoeff, accuracyCoeff), Random.Range(-accuracyCoeff, accuracyCoeff), Random.Range(-accuracyCoeff, accuracyCoeff));
        }
        if (navMeshAgent == null || (targetTransform == null && protectableObjectTransform == null))
        {
            return;
        }
        if (!navMeshAgent.enabled)
        {
            navMeshAgent.enabled = true;
            
        }
        if (protectableObjectTransform == null)
        {
            tp = targetPositionCorrectedWalk;
            if (alwaysMove)
            {
                if (canSeeTarget)
                {
                    // This is a point on this character's side of the target, 50–90% of
                    // shootRadius away from it and swung 30 degrees left or right. With
                    // shootRadius 20 that is 10–18 units from the target.
                    randomPos = (myTransform.position - targetPositionCorrectedWalk).normalized;
                    randomPos = randomPos * shootRadius * Random.Range(0.5f, 0.9f);
                    randomRot = 30f * ((Random.Range(0, 2) * 2) - 1);
                    randomPos = Quaternion.Euler(0f, randomRot, 0f) * randomPos;
                }
                else
                {
                    randomPos = Vector3.zero;
                }
                tp = tp + randomPos;
            }
            else if (minRadius > 0 && distanceToTarget < minRadius) //run away
            {
                navMeshAgent.isStopped = false;
                randomPos = (myTransform.position - targetPositionCorrectedWalk).normalized;
                randomPos = randomPos * shootRadius * Random.Range(0.5f, 0.9f);
                randomRot = 30f * ((Random.Range(0, 2) * 2) - 1);
                randomPos = Quaternion.Euler(0f, randomRot, 0f) * randomPos;
                tp = tp + randomPos;
            }
            else
            {
                // A visible target within 80% of stopRadius halts the agent; with stopRadius 25
                // that happens inside 20 units.
                if (distanceToTarget < stopRadius * 0.8f && canSeeTarget)
                {
                    navMeshAgent.isStopped = true;
                    return;
                }
                else
                    navMeshAgent.isStopped = false;
                // Inside 20 units, half the vector toward the target is swung 135 degrees either
                // way and added to the target position. This sends the agent to a flanking point
                // beside the target rather than straight at it.
                if (distanceToTarget < 20f)
                {
                    randomPos = targetPositionCorrectedWalk - myTransform.position;
                    randomRot = 135f * ((Random.Range(0, 2) * 2) - 1);
                    randomPos = Quaternion.Euler(0f, randomRot, 0f) * randomPos;
                    tp = tp + (randomPos) / 2;
                }
            }
        }
        else
        {
            navMeshAgent.isStopped = false;
            tp = protectableObjectTransform.position;
        }
        // A destination whose x is NaN is skipped, and the agent keeps its previous one.
        if (float.IsNaN(tp.x))
            return;
        navMeshAgent.SetDestination(tp);
    }
    /// <summary>
    /// Defines target priorities.
    /// </summary>
    private IEnumerator FindNewTarget()
    {
        target = null;
        lookAtActorId = -1;
        myTeamId = networkAgent.TeamIdAi;
        searchableCharactersSort.Clear();
        if (healer)
        {
            float healPriority = 0f;
            float minHealPriority = 1f;
            if (protectableObjectTransform != null)
            {
                scanRadius = shootRadius;
            }
            else
            {
                scanRadius = 25f;
            }
            for (int i = 0; i < searchableCharacters.Count; i++)
            {
                searchableCharacter = searchableCharacters[i];
                if (searchableCharacter.scTransform == myTransform)
                    continue;
                if (searchableCharacter.scTeamId != myTeamId)
                    continue;
                distance = Vector3.Distance(searchableCharacter.scTransform.position, myTransform.position);
                if (distance > scanRadius)
                    continue;
                healPriority = searchableCharacter.csCharacterStats.currentHealth / searchableCharacter.csCharacterStats.maxHealth;
                if (healPriority >= 1f)
                    continue;
                // Dividing by 1 + tan(π/2 × (1 - distance / scanRadius)) makes close allies score
                // lower and so more urgent. At half of a 25-unit radius tan is 1, so a 60%-health
                // ally scores 0.3; at the edge it keeps 0.6.
                healPriority /= 1f + Mathf.Tan((Mathf.PI / 2) * (1f - distance / scanRadius));
                if (searchableCharacter.scIsPlayer || searchableCharacter.scIsBase)
                {
                    // Cubing a value below 1 lowers it, so players and bases win ties. For
                    // example, 0.3 becomes 0.027.
                    healPriority = Mathf.Pow(healPriority, 3);
                }
                if (healPriority < minHealPriority)
                {
                    targetSearchabelCharacter = searchableCharacter;
                    minHealPriority = healPriority;
                    target = searchableCharacter.scTransform;
                    lookAtActorId = searchableCharacter.characterId;
                }
            }
            if (target != null)
            {
                targetBounds = targetSearchabelCharacter.scBounds;
            }
            targetTransform = target;
            yield break;
        }
        // Starting at scanRadius means only candidates strictly closer can become the fallback
        // nearest target.
        targetDistance = scanRadius;
        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            searchableCharacter = searchableCharacters[i];
            if (searchableCharacter.scTransform == myTransform)
                continue;
            if (searchableCharacter.scTeamId == myTeamId)
                continue;
            if (searchableCharacter.IsInvisible)
                continue;
            distance = Vector3.Distance(searchableCharacter.scTransform.position, myTransform.position);
            if (distance > scanRadius)
                continue;
            if (searchableCharacter.searchableCharacterType == SearchableCharacter.SearchableCharacterType.Building)
            {
                // Buildings count at double distance, so they are sorted behind units at similar
                // range but can still be the raw-distance fallback.
                searchableCharacter.targetPriority = distance * 2.0f;
            }
            else
            {
                searchableCharacter.targetPriority = distance;
            }

            searchableCharactersSort.Add(searchableCharacter);
            if (distance < targetDistance)
            {
                targetSearchabelCharacter = searchableCharacter;
                targetDistance = distance;
                target = searchableCharacter.scTransform;
                lookAtActorId = searchableCharacter.characterId;
            }
        }
        if (searchableCharactersSort.Count == 0)
        {
            targetTransform = null;
            lookAtActorId = -1;
            yield break;
        }
        if (targetDistance > scanRadius)
        {
            targetTransform = null;
            lookAtActorId = -1;
            yield break;
        }
        // Beyond 50 units the nearest enemy is taken without any line-of-sight tests.
        if (targetDistance > 50f)
        {
            targetBounds = targetSearchabelCharacter.scBounds;
            targetTransform = target;
            yield break;
        }
        if (!advancedAi)
        {
            targetBounds = targetSearchabelCharacter.scBounds;
            targetTransform = target;

            yield break;
        }
        // Candidates are tried from lowest priority up. Each one that fails the raycast costs a
        // frame, and if none can be seen the nearest one is kept.
        searchableCharactersSort.Sort((sc1, sc2) => sc1.targetPriority.CompareTo(sc2.targetPriority));
        for (int r = 0; r < searchableCharactersSort.Count; r++)
        {
            searchableCharacter = searchableCharactersSort[r];
            if (searchableCharacter != null && CanSeeTarget(searchableCharacter.scTransform))
            {
                targetTransform = searchableCharacter.scTransform;
                lookAtActorId = searchableCharacter.characterId;
                targetBounds = searchableCharacter.scBounds;
                yield break;
            }
            yield return null;
        }
        targetTransform = target;
        targetBounds = targetSearchabelCharacter.scBounds;
    }
    /// <summary>
    /// Only the controlling instance runs the hack timer.
    /// </summary>
    public void Hack(int hackerId, float hackDuration)
    {
        if (!localControl)
            return;
        StartCoroutine(HackCor(hackerId, hackDuration));
    }
    /// <summary>
    /// While hacked, TeamIdAi holds hackerId, so FindNewTarget treats that team as its own.
    /// Protector duty is suspended for hackDuration seconds, then only the flag comes back;
    /// LookForNewTarget finds a new protected transform afterward.
    /// </summary>
    private IEnumerator HackCor(int hackerId, float hackDuration)
    {
        networkAgent.Hacked = true;
        networkAgent.TeamIdAi = hackerId;
        bool isProtectorTemp = protector;
        if(isProtectorTemp)
        {
            protector = false;
            protectableObjectTransform = null;
        }
        float hackTime = 0;
        while (hackTime < hackDuration)
        {
            hackTime += Time.deltaTime;
            yield return null;
        }
        protector = isProtectorTemp;
        networkAgent.Hacked = false;
    }
    /// <summary>
    /// This refreshes the shared list and returns the first other player character with this
    /// agent's player id. It uses that player's formation position when one is returned, and falls
    /// back to the player's own transform when none is returned or the lookup throws. It returns
    /// null when no such player exists.
    /// </summary>
    private Transform FindProtectableTarget()
    {
        // A local of its own: a FindNewTarget that waits between frames still reads the field.
        Transform target = null;
        if (networkAgent == null)
        {
            return null;
        }
        myPlayerId = networkAgent.PlayerId;
        searchableCharacters = CharacterStats.searhableCharacters;
        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            searchableCharacter = searchableCharacters[i];
            if (searchableCharacter.scTransform == myTransform)
                continue;
            if (!searchableCharacter.scIsPlayer)
                continue;
            if (searchableCharacter.scPlayerId == myPlayerId)
            {
                try
                {
                    dph = searchableCharacter.GetComponent<ComponentFinder>().DroneFormationHelper();
                target = dph.getFormationPosition(myTransform);
                    if (target == null)
                        target = searchableCharacter.scTransform;
            }
            catch
                {
                    target = searchableCharacter.scTransform;
                }
                
                break;
            }
        }
        return target;
    }
    /// <summary>
    /// The ray reaches at most 100 units. Visibility counts only when the first collider hit
    /// belongs to the target transform itself; a hit on a child's collider is treated as blocked.
    /// </summary>
    private bool CanSeeTarget(Transform _target)
    {
        if (Physics.Raycast(eyePoint.position, _target.position - eyePoint.position, out hit, 100, layerMask))
        {
            if (hit.transform == _target)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    /// <summary>
    /// Only changes are forwarded, so calling this every frame does not restart or stop fire
    /// repeatedly.
    /// </summary>
    private void StartFire(bool fire)
    {
        if (shooting == fire)
        {
            return;
        }
        shooting = fire;
        weaponManager.StartFire(fire);
    }
    /// <summary>
    /// After the switch, the active number and shell speed are read back, so the lead in
    /// GetFuturePosition uses the new weapon's projectile speed. This also handles armory
    /// selections when subscribed.
    /// </summary>
    public void WeaponChange(int weaponNum)
    {
        weaponManager.WeaponChange(weaponNum);
        activeVeaponNum = weaponManager.ActiveWeaponNum;
        shellSpeed = weaponManager.ShellSpeed;
    }
    private void SubscribeArmoryEvent(bool subScribe)
    {
        if (subScribe)
        {
            ArmoryManager.OnSelectWeaponEvent += WeaponChange;
        }
        else
        {
            ArmoryManager.OnSelectWeaponEvent -= WeaponChange;
        }
    }
    /// <summary>
    /// Each of x and y is wrapped once into about ±180, so 270 becomes -90 and -200 becomes 160; z
    /// is dropped. Values more than one turn out of range stay out of range.
    /// </summary>
    private Vector3 NormVector(Vector3 source)
    {
        x = source.x;
        y = source.y;
        if (x < -180)
        {
            x += 360;
        }
        else if (x > 180)
        {
            x -= 360;
        }
        if (y < -180)
        {
            y += 360;
        }
        else if (y > 180)
        {
            y -= 360;
        }
        return new Vector3(x, y, 0);
    }
    private void SetTargetId(int _targetId)
    {
        lookAtActorId = _targetId;
        networkAgent.LookAtTargetId = _targetId;
    }
    /// <summary>
    /// If the network id is already -1, nothing is written, which keeps repeated resets from
    /// overwriting the compensation every frame.
    /// </summary>
    private void ResetTargetId()
    {
        if (networkAgent.LookAtTargetId == -1)//already reset
            return;
        lookAtActorId = -1;
        networkAgent.LookAtTargetId = -1;
        networkAgent.LookAtTargetIdCompensationV3 = Vector3.zero;
    }
    /// <summary>
    /// Two frames pass before the NetworkAgent is read. Without one, the character is treated as
    /// local. The NavMesh snap here searches up to 500 units and does not add baseOffset.
    /// </summary>
    private IEnumerator FindNetworkAgent()
    {
        yield return null;
        yield return null;
        networkAgent = transform.GetComponent<NetworkAgent>();
        if (networkAgent != null)
        {
            localControl = networkAgent.LocalControl;
        }
        else
        {
            localControl = true;
        }
        if (localControl)
        {
            if (navMeshAgent != null)
            {
                NavMeshHit hit;
 
                if (NavMesh.SamplePosition(gameObject.transform.position, out hit, 500.0f, NavMesh.AllAreas))
                    gameObject.transform.position = hit.position;
                else
                    Debug.LogError("Could not find position on NavMesh!");

                navMeshAgent.enabled = false;
                navMeshAgent.enabled = true;
            }
            thinkCoroutine = StartCoroutine(ThinkCoroutine());
            if (protector)
            {
                SetDroneMode(DroneModeControl.DefenceMode);
            }
        }
        StartCoroutine(AimCooldown());

        // An attached but inactive PlayerController means autopilot. The weapon manager is then
        // set up for it, and armory selections switch this character's weapon.
        PlayerController pc = GetComponent<PlayerController>();
        bool autoPilot = false;
        if (pc != null && !pc.isActiveAndEnabled)
            autoPilot = true;
        weaponManager.InitializePlayerWeaponManager(false, autoPilot);
        shellSpeed = weaponManager.ShellSpeed;
        if (autoPilot)
            SubscribeArmoryEvent(true);
    }
    /// <summary>
    /// Rotation speeds are derived from rotationSpeed here, so inspector changes take effect on the
    /// next enable. qWPVerticalStart is captured as the reference for the 45-degree pitch limit. A
    /// shootRadius above 5 gives targets three full cycles before a new search; otherwise only one.
    /// </summary>
    private void OnEnable()
    {
        if (navMeshAgent != null)
        {
            myMaxSpeed = originalMovingSpeed;
            regularMovingSpeed = myMaxSpeed;
        }
        else
        {
            originalMovingSpeed = 0;
            regularMovingSpeed = 0;
        }
        rotationSpeedFar = rotationSpeed;
        rotationSpeedClose = rotationSpeed * 2;
        rotationSpeedCorrect = rotationSpeedFar;
        rotationSpeedNoTarget = Mathf.Min(rotationSpeed, 25f);
        target = null;
        targetTransform = null;
        canSeeTarget = false;
        StartCoroutine(FindNetworkAgent());
        if(stopRadius == 0)
        {
            stopRadius = shootRadius;
        }
        if (weaponPlatformSplitRotation)
            qWPVerticalStart = weaponPlatformVertical.transform.localRotation;
        maxFindNewTargetIterations = shootRadius > 5 ? 3 : 1;
    }
    /// <summary>
    /// StopAllCoroutines ends the think, aim, search and hack loops. Fire is stopped locally and on
    /// the network flag. Speed returns to the original value, which undoes any slowdown. The agent
    /// is stopped only if it is active, because setting isStopped needs an active agent.
    /// </summary>
    private void OnDisable()
    {
        targetTransform = null;
        protectableObjectTransform = null;
        if (findNewTargetCoroutine != null)
        {
            StopCoroutine(findNewTargetCoroutine);
        }
        StopAllCoroutines();
        SubscribeArmoryEvent(false);
        StartFire(false);
        if (networkAgent != null)
        {
            networkAgent.Shooting = false;
        }
        if (navMeshAgent != null)
        {
            if(navMeshAgent.isActiveAndEnabled)
                navMeshAgent.isStopped = true;
            myMaxSpeed = originalMovingSpeed;
            regularMovingSpeed = myMaxSpeed;
        }
        if (factLookAt != null)
            factLookAt.localPosition = new Vector3(0f, 0f, 50f);

    }
    /// <summary>
    /// This runs in Awake, before OnEnable reads the speeds it sets. The horizontal platform's
    /// parent serves as the base whose up axis is the yaw axis. A missing vertical platform selects
    /// the single-platform rig.
    /// </summary>
    private void FindComponents()
    {
        myTransform = GetComponent<Transform>();
        navMeshAgent = myTransform.GetComponentInChildren<NavMeshAgent>();
        nmaToFollow = navMeshAgent != null ? navMeshAgent.transform : null;
        cf = GetComponent<ComponentFinder>();
        weaponPlatformHorizontal = cf.WeaponPlatformHorizontal();
        weaponPlatformVertical = cf.WeaponPlatformVertical();
        factLookAt = cf.FactLookAt();
        weaponPlatformBase = weaponPlatformHorizontal.parent;
        eyePoint = cf.EyePoint();
        weaponManager = GetComponent<WeaponManager>();
        weaponPlatformSplitRotation = weaponPlatformVertical != null;
        searchableCharacters = CharacterStats.searhableCharacters;
        if (navMeshAgent != null)
        {
            originalMovingSpeed = navMeshAgent.speed;
        }
        else
        {
            originalMovingSpeed = 0;
        }
    }
}
