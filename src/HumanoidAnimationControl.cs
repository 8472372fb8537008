/*
 * Animates a humanoid on a networked agent, building on PlayerAnimationControl. FindComponents,
 * run from Awake, caches animator parameter hashes and the rest positions of the weapon holders,
 * and with ikActive starts from the middle pose. SetWeaponPose picks the aim and sprint
 * hand-target nodes and an animation type id for a weapon. CheckSprint points the IK hand targets
 * at the aim or sprint set, snapping or easing them, and sets readyToFire. LateUpdate feeds
 * network speed and direction into the animator, and OnAnimatorIK applies look-at and hand IK with
 * ikWeight eased toward ikGoalWeight, which ActionCoroutine drops during reload, grenade and equip
 * animations.
 */
using System.Collections;
using UnityEngine;

public class HumanoidAnimationControl: PlayerAnimationControl
{
    public bool ikActive;

    public Transform rightHandTargetTr;
    public Transform leftHandTargetTr;

    public Transform rightHandTargetUpper;
    public Transform rightHandTargetMiddle;
    public Transform rightHandTargetLower;
    public Transform rightHandTargetPistol;

    public Transform rightHandTargetUpperSprint;
    public Transform rightHandTargetMiddleSprint;
    public Transform rightHandTargetLowerSprint;
    public Transform rightHandTargetPistolSprint;

    //References
    private Transform weaponHolder;
    private Transform rightHandTarget;
    private Transform leftHandTarget;
    private Transform rightHandTargetAim;
    private Transform rightHandTargetSprint;
    private Transform leftHandBase;
    private Transform leftHandTargetAim;
    private Transform leftHandTargetSprint;
    private Transform weaponLeftHandPosition;
    private Transform body;
    private Transform parent;
    private Animator handAnimator;
    private Renderer myRenderer;

    private float linearMovingSpeed;
    private float linearMovingSpeedFrameAgo;
    private float wpRotSpeed;
    [SerializeField]
    private float ikWeight;
    private float ikGoalWeight;


    //Weapon Pose
    private Vector3 weaponHolderUpperStartPos = Vector3.zero;
    private Vector3 weaponHolderMiddleStartPos = Vector3.zero;
    private Vector3 weaponHolderLowerStartPos = Vector3.zero;
    private Vector3 weaponHolderPistolStartPos = Vector3.zero;
    private Vector3 weaponHolderStartPos = Vector3.zero;


    private float waitTime = 0f;
    private float maxWaitTime;
    private float stwaitTime;

    private Vector3 speed;
    private Vector3 directionV3;
    private Vector3 directionV3FrameAgo;
    private Vector3 posOneFrameAgo;
    private Vector3 movingSpeed;


    private Vector3 initialLeftHandPos;
    private Vector3 targetV3;
    private Quaternion targetQ;

    //Setup animator
    private int speedId;
    private int directionIdX_f;
    private int directionIdY_f;
    private int weaponType_i;
    private int actionSpeed_f;
    private int recoil_t;
    private int reload_t;
    private int grenade_t;
    private int reset_t;
    private int equip_t;
    private int sprint_b;
    private int weaponAnimTypeId;

    private Coroutine actionCor;
    private Coroutine modeChangeCor;

    private AvatarIKGoal rightHandGoal;
    private AvatarIKGoal leftHandGoal;

    void Awake () {

        FindComponents();
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }
        body = transform;

        networkTransformAgent = networkAgent.GetComponent<NetworkTransformAgent>();

        parent = networkAgent.GetComponent<ComponentFinder>().WeaponPlatformVertical();

        linearMovingSpeed = 0f;
        speedId = Animator.StringToHash("Speed");
        directionIdX_f = Animator.StringToHash("DirectionX_f");
        directionIdY_f = Animator.StringToHash("DirectionY_f");

        weaponType_i = Animator.StringToHash("WeaponType_i");
        recoil_t = Animator.StringToHash("Recoil_t");
        reload_t = Animator.StringToHash("Reload_t");
        grenade_t = Animator.StringToHash("Grenade_t");
        equip_t = Animator.StringToHash("Equip_t");
        reset_t = Animator.StringToHash("Reset_t");
        actionSpeed_f = Animator.StringToHash("ActionSpeed_f");
        sprint_b = Animator.StringToHash("Sprint_b");

        // Each rest position is the local position of the hand target's grandparent, the node
        // SetWeaponPose later moves as weaponHolder.
        weaponHolderUpperStartPos = rightHandTargetUpper.parent.parent.localPosition;
        weaponHolderMiddleStartPos = rightHandTargetMiddle.parent.parent.localPosition;
        weaponHolderLowerStartPos = rightHandTargetLower.parent.parent.localPosition;
        weaponHolderPistolStartPos = rightHandTargetPistol.parent.parent.localPosition;

        // With IK on, the middle pose is the default, and its first child serves as the left-hand
        // aim target.
        if (ikActive)
        {
            ikWeight = 1;
            ikGoalWeight = 1;
            rightHandTargetAim = rightHandTargetMiddle;
            leftHandTargetAim = rightHandTargetAim.GetChild(0);

            rightHandGoal = AvatarIKGoal.RightHand;
            leftHandGoal = AvatarIKGoal.LeftHand;
        }

        SetSprint(false, true);
    }

    public override void SetSprint(bool _sprint, bool _atOnce = true)
    {
        // _atOnce goes only to the base; the hand targets always go through CheckSprint(false),
        // which eases them when rightHandTargetTr is set.
        base.SetSprint(_sprint, _atOnce);
        CheckSprint(false);
    }

    /// <summary>
    /// Handles two layouts. Without rightHandTargetTr, the IK targets simply point at the aim or
    /// sprint nodes. With it, the fixed target pair is reparented under the chosen right-hand node
    /// and its pose is snapped or eased there.
    /// </summary>
    private void CheckSprint(bool _atOnce = true)
    {
        if (animator.isActiveAndEnabled)
        {
            animator.SetBool(sprint_b, sprint);
        }

        if (rightHandTargetTr == null)
        {
            // Sprint targets are used only once a weapon pose has supplied them; until then a
            // sprinting character keeps the aim targets and stays ready to fire.
            if (sprint && rightHandTargetSprint != null)
            {
                rightHandTarget = rightHandTargetSprint;
                leftHandTarget = leftHandTargetSprint;
                readyToFire = false;
            }
            else
            {
                rightHandTarget = rightHandTargetAim;
                leftHandTarget = leftHandTargetAim;
                readyToFire = true;
            }
        }
        else
        {
            rightHandTarget = rightHandTargetTr;
            leftHandTarget = leftHandTargetTr;

            if (sprint)
            {
                // SetParent keeps the world pose by default, so the target only moves onto the new
                // node when its local pose is reset below or by TargetsChangeCor.
                rightHandTargetTr.SetParent(rightHandTargetSprint);
                readyToFire = false;
            }
            else
            {
                rightHandTargetTr.SetParent(rightHandTargetAim);
                readyToFire = true;
            }

            if (_atOnce)
            {
                rightHandTargetTr.localPosition = Vector3.zero;
                rightHandTargetTr.localRotation = Quaternion.identity;

                // The left-hand pose is taken relative to the chosen right-hand node:
                // InverseTransformPoint gives its position in that node's space, and
                // Inverse(right) * left gives its relative rotation.
                targetV3 = sprint ? rightHandTargetSprint.InverseTransformPoint(leftHandTargetSprint.position) : rightHandTargetAim.InverseTransformPoint(leftHandTargetAim.position);
                targetQ = sprint ? Quaternion.Inverse(rightHandTargetSprint.rotation) * leftHandTargetSprint.rotation : Quaternion.Inverse(rightHandTargetAim.rotation) * leftHandTargetAim.rotation;

                leftHandTargetTr.localPosition = targetV3;
                leftHandTargetTr.localRotation = targetQ;
            }
            else
            {
                // A newer mode change stops the previous blend, so two blends never write the
                // targets at once.
                if (modeChangeCor != null)
                {
                    StopCoroutine(modeChangeCor);
                }
                modeChangeCor = StartCoroutine(TargetsChangeCor(sprint));
            }
        }
    }

    /// <summary>
    /// Eases the target pair onto the new node over 0.25 s. Each frame closes time/0.5 of the
    /// remaining gap, about 20% at time 0.1, so the pose converges but is only reached by the snap
    /// after the loop. readyToFire stays false for the whole blend and ends as the opposite of
    /// _sprint.
    /// </summary>
    IEnumerator TargetsChangeCor(bool _sprint)
    {
        float time = 0f;
        readyToFire = false;

        targetV3 = _sprint ? rightHandTargetSprint.InverseTransformPoint(leftHandTargetSprint.position) : rightHandTargetAim.InverseTransformPoint(leftHandTargetAim.position);
        targetQ = _sprint ? Quaternion.Inverse(rightHandTargetSprint.rotation) * leftHandTargetSprint.rotation : Quaternion.Inverse(rightHandTargetAim.rotation) * leftHandTargetAim.rotation;

        while (time < 0.25f)
        {
            rightHandTargetTr.localPosition = Vector3.Lerp(rightHandTargetTr.localPosition, Vector3.zero, time / 0.5f);
            rightHandTargetTr.localRotation = Quaternion.Lerp(rightHandTargetTr.localRotation, Quaternion.identity, time / 0.5f);

            leftHandTargetTr.localPosition = Vector3.Lerp(leftHandTargetTr.localPosition, targetV3, time / 0.5f);
            leftHandTargetTr.localRotation = Quaternion.Lerp(leftHandTargetTr.localRotation, targetQ, time / 0.5f);

            time += Time.deltaTime;
            yield return null;
        }

        rightHandTargetTr.localPosition = Vector3.zero;
        rightHandTargetTr.localRotation = Quaternion.identity;

        leftHandTargetTr.localPosition = targetV3;
        leftHandTargetTr.localRotation = targetQ;

        readyToFire = !_sprint;
    }

    /// <summary>
    /// Does nothing unless ikActive. A weapon type whose pose node is unassigned matches no branch
    /// and keeps the previous pose and id. The other ids are Lower 0, Pistol 2, Rifle and SMG 3,
    /// Shotgun 4, Upper 5 and PistolAuto 6.
    /// </summary>
    public override void SetWeaponPose(Shooter.WeaponType _weaponType, Transform _leftHandPos, Vector3 _rightHandOffset)
    {
        if (!ikActive)
        {
            return;
        }

        // The small pistol uses the pistol pose with id 1.
        if (_weaponType == Shooter.WeaponType.PistolSmall && rightHandTargetPistol != null)
        {
            rightHandTargetAim = rightHandTargetPistol;
            rightHandTargetSprint = rightHandTargetPistolSprint;
            weaponHolderStartPos = weaponHolderPistolStartPos;

            weaponAnimTypeId = 1;
        }
        else if (_weaponType == Shooter.WeaponType.Pistol && rightHandTargetPistol != null)
        {
            rightHandTargetAim = rightHandTargetPistol;
            rightHandTargetSprint = rightHandTargetPistolSprint;
            weaponHolderStartPos = weaponHolderPistolStartPos;

            weaponAnimTypeId = 2;
        }
        else if (_weaponType == Shooter.WeaponType.PistolAuto && rightHandTargetPistol != null)
        {
            rightHandTargetAim = rightHandTargetPistol;
            rightHandTargetSprint = rightHandTargetPistolSprint;
            weaponHolderStartPos = weaponHolderPistolStartPos;

            weaponAnimTypeId = 6;
        }
        else if (_weaponType == Shooter.WeaponType.Rifle && rightHandTargetMiddle != null)
        {
            rightHandTargetAim = rightHandTargetMiddle;
            rightHandTargetSprint = rightHandTargetMiddleSprint;
            weaponHolderStartPos = weaponHolderMiddleStartPos;

            weaponAnimTypeId = 3;
        }
        else if (_weaponType == Shooter.WeaponType.Lower && rightHandTargetLower != null)
        {
            rightHandTargetAim = rightHandTargetLower;
            rightHandTargetSprint = rightHandTargetLowerSprint;
            weaponHolderStartPos = weaponHolderLowerStartPos;

            // Id 0 also makes PlayRecoilAnimation return without playing.
            weaponAnimTypeId = 0;
        }
        else if (_weaponType == Shooter.WeaponType.Upper && rightHandTargetUpper != null)
        {
            rightHandTargetAim = rightHandTargetUpper;
            rightHandTargetSprint = rightHandTargetUpperSprint;
            weaponHolderStartPos = weaponHolderUpperStartPos;

            weaponAnimTypeId = 5;
        }
        else if (_weaponType == Shooter.WeaponType.SMG && rightHandTargetMiddle != null)
        {
            rightHandTargetAim = rightHandTargetMiddle;
            rightHandTargetSprint = rightHandTargetMiddleSprint;
            weaponHolderStartPos = weaponHolderMiddleStartPos;

            weaponAnimTypeId = 3;
        }
        else if (_weaponType == Shooter.WeaponType.Shotgun && rightHandTargetMiddle != null)
        {
            rightHandTargetAim = rightHandTargetMiddle;
            rightHandTargetSprint = rightHandTargetMiddleSprint;
            weaponHolderStartPos = weaponHolderMiddleStartPos;

            weaponAnimTypeId = 4;
        }

        // By layout, the left-hand target is the first child of the right-hand node; the weapon's
        // _leftHandPos local pose is copied onto the sprint one.
        leftHandTargetAim = rightHandTargetAim.GetChild(0);
        if (rightHandTargetSprint != null)
        {
            leftHandTargetSprint = rightHandTargetSprint.GetChild(0);
            if (_leftHandPos != null)
            {
                leftHandTargetSprint.localPosition = _leftHandPos.localPosition;
                leftHandTargetSprint.localRotation = _leftHandPos.localRotation;
            }
        }
        // A childless first child is itself the left target and takes the weapon's pose. Otherwise
        // that child is a base that takes the pose, and its own first child, offset from it,
        // becomes the target.
        if (leftHandTargetAim.childCount == 0)
        {
            leftHandBase = leftHandTargetAim;
            if (_leftHandPos != null)
            {
                weaponLeftHandPosition = _leftHandPos;
                leftHandTargetAim.localPosition = weaponLeftHandPosition.localPosition;
                leftHandTargetAim.localRotation = weaponLeftHandPosition.localRotation;
            }
        }
        else
        {
            leftHandBase = rightHandTargetAim.GetChild(0);
            leftHandTargetAim = leftHandBase.GetChild(0);
            if (_leftHandPos != null)
            {
                weaponLeftHandPosition = _leftHandPos;
                leftHandBase.localPosition = weaponLeftHandPosition.localPosition;
                leftHandBase.localRotation = weaponLeftHandPosition.localRotation;
            }
        }
        // The recoil animator sits on the aim node's parent, and the weapon holder is its
        // grandparent. For example, rest position (0, 1, 0.3) with offset (0, 0, 0.1) places the
        // holder at (0, 1, 0.4).
        recoilAnimator = rightHandTargetAim.parent.GetComponent<Animator>();
        weaponHolder = rightHandTargetAim.parent.parent;
        weaponHolder.localPosition = weaponHolderStartPos + _rightHandOffset;

        // Snaps the hand targets to the new pose instead of easing them.
        CheckSprint(true);
    }

    public override void MakeAction(ActionsController.ActionType _actionType, float actionTime)
    {
        // actionCor holds only the latest coroutine, and that is the one CanselActions stops.
        actionCor = StartCoroutine(ActionCoroutine(_actionType, actionTime));
    }

    /// <summary>
    /// Stops the running action, clears the weapon type and the action triggers, fires the reset
    /// trigger, and brings IK back to full weight at once.
    /// </summary>
    public override void CanselActions()
    {
        if (actionCor != null)
        {
            StopCoroutine(actionCor);
        }
        animator.SetInteger(weaponType_i, 0);
        animator.ResetTrigger(reload_t);
        animator.ResetTrigger(grenade_t);
        animator.ResetTrigger(equip_t);
        animator.SetTrigger(reset_t);

        ikWeight = 1;
        ikGoalWeight = 1;
    }

    public override void PlayRecoilAnimation(bool play)
    {
        if (weaponAnimTypeId == 0)
        {
            return;
        }
        if (recoilAnimator == null)
        {
            return;
        }
        if (play)
        {
            recoilAnimator.SetInteger(weaponType_i, weaponAnimTypeId);
            recoilAnimator.SetTrigger(recoil_t);
        }
        else
        {
            recoilAnimator.SetInteger(weaponType_i, 0);
            recoilAnimator.ResetTrigger(recoil_t);
        }
    }

    /// <summary>
    /// Reload plays at 3 / actionTime, so 1.5 s gives speed 2 and 6 s gives 0.5; grenade and equip
    /// play at 1. The trigger is held one frame. The IK goal then follows phases of 5% off, 60%
    /// unchanged, 25% on and 5% full; with actionTime 2 these last 0.1, 1.2, 0.5 and 0.1 s, 1.9 s
    /// in all.
    /// </summary>
    IEnumerator ActionCoroutine(ActionsController.ActionType _actionType, float actionTime)
    {
        float animSpeed = 1f;
        int animationActionTriggerId = 0;
        if (_actionType == ActionsController.ActionType.Reload)
        {
            animSpeed = 3f / actionTime;
            animationActionTriggerId = reload_t;
        }
        else if (_actionType == ActionsController.ActionType.GrenadeThrow)
        {
            animSpeed = 1f;
            animationActionTriggerId = grenade_t;
        }
        else if (_actionType == ActionsController.ActionType.WeaponChange)
        {
            animSpeed = 1f;
            animationActionTriggerId = equip_t;
        }
        else
        {
            // Other action types end without touching the animator or IK.
            yield break;
        }

        animator.SetFloat(actionSpeed_f, animSpeed);
        animator.SetInteger(weaponType_i, weaponAnimTypeId);
        animator.SetTrigger(animationActionTriggerId);
        yield return null;
        // equip_t is not reset here; the trigger actually used is reset at the end.
        animator.ResetTrigger(reload_t);
        animator.ResetTrigger(grenade_t);
        animator.SetTrigger(reset_t);

        waitTime = 0f;
        maxWaitTime = actionTime * 0.05f;
        while (waitTime < maxWaitTime)         //turn off ik
        {
            waitTime += Time.deltaTime;
            // ikGoalWeight stays 0 through the next phase too, since nothing sets it there.
            ikGoalWeight = 0f;
            yield return null;
        }
        waitTime = 0f;
        maxWaitTime = actionTime * 0.6f;
        while (waitTime < maxWaitTime)         //transition to new positoon
        {
            waitTime += Time.deltaTime;
            yield return null;
        }
        waitTime = 0f;
        maxWaitTime = actionTime * 0.25f;
        while (waitTime < maxWaitTime)         //turn on ik
        {
            waitTime += Time.deltaTime;
            ikGoalWeight = 1;
            yield return null;
        }
        waitTime = 0f;
        maxWaitTime = actionTime * 0.05f;
        while (waitTime < maxWaitTime)
        {
            waitTime += Time.deltaTime;
            ikWeight = 1f;
            ikGoalWeight = 1f;
            yield return null;
        }
        animator.SetInteger(weaponType_i, 0);
        animator.ResetTrigger(animationActionTriggerId);
        animator.SetTrigger(reset_t);
        yield break;
    }

    /// <summary>
    /// Reads movement from the network agent and sets the locomotion parameters. When the character
    /// is invisible, OnAnimatorIK returns early, so the weapon holder is aimed here instead.
    /// </summary>
    void LateUpdate()
    {
        if (networkAgent != null)
        {
            linearMovingSpeed = networkTransformAgent.LinearMovingSpeed;
            wpRotSpeed = networkAgent.WpRotSpeed;
            directionV3 = networkAgent.DirectionV3;
        }

        if(!isVisible && lookAtObj != null && weaponHolder != null)
        {
            weaponHolder.LookAt(lookAtObj);
        }

        if (parent != null)
        {
            // Body keeps only the platform's yaw, standing or moving.
            body.eulerAngles = new Vector3(0f, parent.eulerAngles.y, 0f);
        }

        // Standing still with little turning sets speed 0, and turning in place faster than 10
        // sets 0.2. A turn speed of exactly 10 falls through to the change check below.
        if (linearMovingSpeed < 0.01f && wpRotSpeed < 10f)
        {
            animator.SetFloat(speedId, 0f);
            return;
        }

        if (linearMovingSpeed < 0.01f && wpRotSpeed > 10f)
        {
            animator.SetFloat(speedId, 0.2f);
            return;
        }

        // Parameters are written only when speed or direction changed. Speed is scaled by
        // speedCoeff / 5, so a speed of 5 with speedCoeff 1 gives 1. The early returns above skip
        // this, so the frame-ago values still hold the last moving frame.
        if (linearMovingSpeed != linearMovingSpeedFrameAgo || directionV3 != directionV3FrameAgo)
        {
            animator.SetFloat(directionIdX_f, directionV3.x);
            animator.SetFloat(directionIdY_f, directionV3.z);
            animator.SetFloat(speedId, linearMovingSpeed * speedCoeff / 5f);

            linearMovingSpeedFrameAgo = linearMovingSpeed;
            directionV3FrameAgo = directionV3;
        }
    }

    void OnAnimatorIK()
    {
        // Eased on every IK pass, even when IK is skipped, so weight changes made while invisible
        // still take effect; at 60 fps each pass covers about 8% of the gap.
        ikWeight = Mathf.Lerp(ikWeight, ikGoalWeight, Time.deltaTime * 5f);

        if (!ikActive || !isVisible)
        {
            return;
        }
        if (lookAtObj != null)
        {
            animator.SetLookAtWeight(1f);
            animator.SetLookAtPosition(lookAtObj.position);

            weaponHolder.LookAt(lookAtObj);
        }
        // Both hands use the same eased weight for position and rotation.
        animator.SetIKPositionWeight(rightHandGoal, ikWeight);
        animator.SetIKPosition(rightHandGoal, rightHandTarget.position);

        animator.SetIKRotationWeight(rightHandGoal, ikWeight);
        animator.SetIKRotation(rightHandGoal, rightHandTarget.rotation);

        animator.SetIKPositionWeight(leftHandGoal, ikWeight);
        animator.SetIKPosition(leftHandGoal, leftHandTarget.position);

        animator.SetIKRotationWeight(leftHandGoal, ikWeight);
        animator.SetIKRotation(leftHandGoal, leftHandTarget.rotation);
    }
}
