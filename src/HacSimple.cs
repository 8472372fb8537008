/*
 * Applies full-weight IK on each IK pass: the head looks at lookAtObj, and both hands are pinned
 * to the position and rotation of their target transforms. Unity calls OnAnimatorIK only for
 * layers that have IK Pass enabled.
 */
using UnityEngine;

public class HacSimple: MonoBehaviour {

    public Transform rightHandTarget;
    public Transform leftHandTarget;
    public Transform lookAtObj;
    private Animator animator;
    private AvatarIKGoal rightHandGoal;
    private AvatarIKGoal leftHandGoal;

    void Start () {
        animator = GetComponent <Animator>();

        rightHandGoal = AvatarIKGoal.RightHand;
        leftHandGoal = AvatarIKGoal.LeftHand;
    }

    void OnAnimatorIK()
    {
        // Skips IK passes before Start has cached the animator, or when none is attached.
        if (animator)
        {
            if (lookAtObj != null)
            {
                animator.SetLookAtWeight(1f);
                animator.SetLookAtPosition(lookAtObj.position);
            }
            if (rightHandTarget != null)
            {
                animator.SetIKPositionWeight(rightHandGoal, 1f);
                animator.SetIKPosition(rightHandGoal, rightHandTarget.position);

                animator.SetIKRotationWeight(rightHandGoal, 1f);
                animator.SetIKRotation(rightHandGoal, rightHandTarget.rotation);

                // The left hand is set only inside the right-hand check, so its target is used
                // only when rightHandTarget is assigned.
                animator.SetIKPositionWeight(leftHandGoal, 1f);
                animator.SetIKPosition(leftHandGoal, leftHandTarget.position);

                animator.SetIKRotationWeight(leftHandGoal, 1f);
                animator.SetIKRotation(leftHandGoal, leftHandTarget.rotation);
            }
        }
    }
}
