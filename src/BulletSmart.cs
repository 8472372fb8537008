/*
 * A homing version of BulletSlow that moves and retires the same way but, when homingSensitivity
 * is non-zero, picks a target one frame after being enabled and then steers toward a predicted
 * point on it every frame. The target is the nearest enemy from CharacterStats.searhableCharacters
 * strictly within shootDistance, or, when lockAngle is positive, the nearest enemy inside that
 * cone around the bullet's forward axis that a raycast can reach. Steering slerps the rotation
 * toward where the target should be, judged from its last-frame motion and the bullet's time to
 * reach it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletSmart : BulletSlow
{
    public float homingSensitivity;
    public bool heightCorrected;
    public float lockAngle;

    private bool changeDirectionCooldown = false;

    private Transform LockOnTarget;
    private Transform target;
    private Quaternion rotation;
    private Vector3 oneFrameAgo, targetPositionCorrected, targetSpeed, rayDirection;
    private float distanceToTarget, shellTimeToTarget, distance, damageReduceDist, targetDistance;
    private Collider[] colliders;
    private int maxHits, hits;
    private RaycastHit hit;
    /// <summary>
    /// Layers 11, 12 and 14; only these can block or confirm the line of sight in CanSeeTarget.
    /// </summary>
    private int hittableLayerMask = (1 << 11 | 1 << 12 | 1 << 14);

    private List<SearchableCharacter> scTemp = new List<SearchableCharacter>();

    void OnEnable()
    {
        // Clears the previous life's lock so a recycled bullet does not chase an old target.
        LockOnTarget = null;

        start = true;
        collided = false;

        if (destroyWithDelay)
        {
            if (myRenderer != null)
            {
                myRenderer.enabled = true;
            }
            myCollider.enabled = true;

            if (myParticleSystem != null)
            {
                emission.enabled = true;
            }
        }


        if (homingSensitivity != 0) StartCoroutine(WaitForLock());
    }

    private IEnumerator WaitForLock()
    {
        // The one-frame wait runs the search with the team and pose the bullet has after its
        // enabling frame, rather than at the moment of enabling.
        yield return null;
        if (lockAngle > 0)
        {
            LockOnTarget = FindNewTargetAdvanced();
        }
        else
        {
            LockOnTarget = FindNewTarget();
        }
    }

    private void Update()
    {
        if (!start)
        {
            return;
        }

        if (LockOnTarget != null)
        {
            // targetSpeed is the target's displacement over one frame, not per second; on the
            // first tracked frame oneFrameAgo still holds its earlier value, zero on a fresh
            // object.
            targetSpeed = (LockOnTarget.position - oneFrameAgo);
            oneFrameAgo = LockOnTarget.position;
            distanceToTarget = Vector3.Distance(LockOnTarget.position, myTransform.position);
            shellTimeToTarget = distanceToTarget / bulletSpeed;
            // The lead is frames-to-impact times per-frame displacement, tripled; for example a
            // target 20 away, bulletSpeed 40 and 0.02 s frames give 0.5 s or 25 frames, so a
            // target moving 0.1 per frame is led by 0.1 × 25 × 3 = 7.5 units.
            targetPositionCorrected = LockOnTarget.position + targetSpeed * (shellTimeToTarget / Time.deltaTime) * 3;
            if (heightCorrected)
                targetPositionCorrected.y = 3 * LockOnTarget.position.y - 2 * myTransform.position.y;
            relativePos = targetPositionCorrected - myTransform.position;
            rotation = Quaternion.LookRotation(relativePos);
            // The slerp fraction is homingSensitivity times frame time; for example 5 at 0.02 s
            // turns 10% of the remaining angle per frame.
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, homingSensitivity * Time.deltaTime);

        }

        myTransform.Translate(0f, 0f, bulletSpeed * Time.deltaTime, Space.Self);
        travelledDistance += Time.deltaTime * bulletSpeed;

        if (travelledDistance > shootDistance)
        {
            DisableBullet();
        }

    }

    private Transform FindNewTarget()
    {
        targetDistance = shootDistance;
        target = null;

        foreach (SearchableCharacter character in CharacterStats.searhableCharacters)
        {
            if (character.scTransform == transform)
            {
                continue;
            }

            if (character.scTeamId == teamId)
            {
                continue;
            }

            distance = Vector3.Distance(character.scTransform.position, myTransform.position);
            if (distance < targetDistance)
            {
                targetDistance = distance;
                target = character.scTransform;
            }
        }

        // A target counts only when strictly closer than shootDistance; an exact tie with it
        // returns null.
        if (targetDistance < shootDistance)
        {
            return target;
        }
        return null;
    }

    private Transform FindNewTargetAdvanced()
    {
        targetDistance = shootDistance;
        target = null;
        scTemp.Clear();

        //Filtring enemies, creating cache sc list
        foreach (SearchableCharacter character in CharacterStats.searhableCharacters)
        {
            if (character.scTransform == transform) continue; //causing RectTransform does not have Transform interface error if transforms are null
            if (character.scTeamId == teamId) continue;
            if (Vector3.Distance(character.scTransform.position, myTransform.position) > shootDistance) continue;
            // Keeps only enemies within lockAngle degrees of the bullet's forward direction.
            if (Mathf.Abs(Vector3.Angle(myTransform.forward, character.scTransform.position - myTransform.position)) > lockAngle) continue;
            if (CanSeeTarget(character.scTransform))
            {
                scTemp.Add(character);
            }
        }

        //exit if no targets'r
        if (scTemp.Count == 0)
        {
            return null;
        }

        //trying to find nearest
        foreach (SearchableCharacter character in scTemp)
        {
            distance = Vector3.Distance(character.scTransform.position, myTransform.position);
            if (distance < targetDistance)
            {
                targetDistance = distance;
                target = character.scTransform;
            }
        }

        return target;
    }

    private bool CanSeeTarget(Transform targetTransform)
    {
        rayDirection = targetTransform.position - myTransform.position;
        // The ray is capped at 50 units whatever shootDistance is, and the target counts as
        // visible only when the first hit on those layers is its own transform.
        if (Physics.Raycast(myTransform.position, rayDirection, out hit, 50, hittableLayerMask))
        {
            if (hit.transform == targetTransform)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the angle between world forward and vec2 minus vec1; vec1 serves only as the start
    /// point.
    /// </summary>
    float AngleBetweenVectors(Vector3 vec1, Vector3 vec2)
    {
        return Mathf.Abs(Vector3.Angle(Vector3.forward, vec2 - vec1));
    }
}
