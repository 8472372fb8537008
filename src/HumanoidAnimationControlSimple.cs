/*
 * Drives simpler humanoid animation for a networked agent. Each LateUpdate copies network speed
 * and direction into the animator when they change, then turns the head toward lookAtCompens and
 * the tower bone toward lookAtObj.
 */
using UnityEngine;

public class HumanoidAnimationControlSimple: PlayerAnimationControl
{
    public Transform towerBone;
    public Transform head;
    public Transform lookAtCompens;
    private float linearMovingSpeed;
    private int speedId;
    private int directionIdX_f;
    private int directionIdY_f;
    private Vector3 directionV3;
    private Vector3 directionV3FrameAgo;
    /// <summary>
    /// Starting at -1 makes a speed of 0 on the first frame count as a change, so Speed is written
    /// at once.
    /// </summary>
    private float linearMovingSpeedFrameAgo = -1f;

    void Awake()
    {
        FindComponents();
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        networkTransformAgent = networkAgent.GetComponent<NetworkTransformAgent>();

        linearMovingSpeed = 0f;
        speedId = Animator.StringToHash("Speed");
        directionIdX_f = Animator.StringToHash("DirectionX_f");
        directionIdY_f = Animator.StringToHash("DirectionY_f");
    }

    void LateUpdate()
    {
        linearMovingSpeed = networkTransformAgent.LinearMovingSpeed;
        directionV3 = networkAgent.DirectionV3;

        if (directionV3 != directionV3FrameAgo)
        {
            animator.SetFloat(directionIdX_f, directionV3.x);
            animator.SetFloat(directionIdY_f, directionV3.z);
            directionV3FrameAgo = directionV3;
        }

        if (linearMovingSpeed != linearMovingSpeedFrameAgo)
        {
            // Speed is scaled by speedCoeff / 5, so a speed of 5 with speedCoeff 1 gives 1.
            animator.SetFloat(speedId, linearMovingSpeed * speedCoeff / 5f);
            linearMovingSpeedFrameAgo = linearMovingSpeed;
        }
        // LateUpdate runs after the animator has posed the bones, so these LookAt turns override
        // the animated rotation of both bones for the frame.
        head.LookAt(lookAtCompens);
        towerBone.LookAt(lookAtObj);
    }
}
