/*
 * Hitscan bullet: one frame after it is enabled, BulletFastHit casts a single ray forward, applies
 * distance-scaled damage and places a hit effect on the surface at once. After that, a purely
 * visual child, fakeBullet, flies forward at a fixed 300 units per second until it has covered the
 * hit distance, optionally jittering its trail. It then hides the renderer, waits out the trail's
 * lifetime so the trail can fade, and recycles.
 */
using UnityEngine;
using System.Collections;

public class BulletFast : Bullet
{
    [Space(20)]
    public Transform fakeBullet;
    public TrailRenderer myTrailRenderer;

    public Transform trailTransform;
    public float curveStep = 2.0f;
    public float curvePower = 0.2f;

    public bool rotateTrail;
    public bool curveTrail2d;

    public float rotateTrailSpeed;

    bool makeCurveTrail;

    float travelledDistance;
    /// <summary>
    /// This speed is also the per-second distance counted in travelledDistance, so the visual and
    /// the counter advance together.
    /// </summary>
    float fakeBuletSpeed = 300;
    float waitBeforeDestroyTime;
    float maxWaitBeforeDestroyTime;

    float trDistrtDist;
    Vector3 fakeBuletSpeedVector;

    Renderer myRenderer;

    Coroutine shootCor;

    void OnEnable()
    {
        shootCor = StartCoroutine(Shoot());
        // The visual starts 1 unit ahead of the muzzle on each reuse.
        fakeBullet.localPosition = new Vector3(0, 0, 1);

        if (myRenderer != null)
        {
            myRenderer.enabled = true;
        }

        travelledDistance = 0;

        if(myTrailRenderer != null)
        {
            myTrailRenderer.Clear();
        }
    }

    void OnDisable()
    {
        if(shootCor != null)
        {
            StopCoroutine(shootCor);
        }

        StopAllCoroutines();
    }

    IEnumerator Shoot()
    {
        // The one-frame wait lets SetBullet set layerMask, shootDistance and effectiveDistance
        // before the ray is cast.
        yield return null;

        BulletFastHit();

        // Starting at -1 means the first trail jitter comes after curveStep + 1 units.
        trDistrtDist = -1;
        if (makeCurveTrail)
        {
            trailTransform.localRotation = Quaternion.Euler(0, 0, Random.Range(0.0f, 90.0f));
        }

        travelledDistance += Time.deltaTime * fakeBuletSpeed;
        while (travelledDistance < hitDistance)
        {
            fakeBullet.localPosition += fakeBuletSpeedVector * Time.deltaTime;

            travelledDistance += Time.deltaTime * fakeBuletSpeed;

            if (makeCurveTrail)
            {
                // Every curveStep units of travel, the trail's anchor is moved to a new random
                // offset.
                if ((trDistrtDist > curveStep))
                {
                    trDistrtDist = 0;

                    if (curveTrail2d)
                    {
                        trailTransform.localPosition = new Vector3(Random.Range(-curvePower, curvePower), Random.Range(-curvePower, curvePower), 0);
                    }
                    else
                    {
                        // In rotate mode the visual spins by rotateTrailSpeed degrees at each
                        // step, and the trail stays on the positive X side between 75% and 100% of
                        // curvePower.
                        if (rotateTrail)
                        {
                            fakeBullet.Rotate(0, 0, rotateTrailSpeed);
                            trailTransform.localPosition = new Vector3(Random.Range(curvePower * 0.75f, curvePower), 0, 0);
                        }
                        else
                        {
                            trailTransform.localPosition = new Vector3(Random.Range(-curvePower, curvePower), 0, 0);
                        }
                    }
                }
                trDistrtDist += Time.deltaTime * fakeBuletSpeed;
            }
            
            yield return null;
        }

        if(myRenderer != null)
        {
            myRenderer.enabled = false;
        }

        waitBeforeDestroyTime = 0;
        while (waitBeforeDestroyTime < maxWaitBeforeDestroyTime)
        {
            waitBeforeDestroyTime += Time.deltaTime;

            yield return null;
        }

        myTransform.rotation = Quaternion.identity;
        gameObject.Recycle();
    }

    protected virtual void BulletFastHit()
    {
        

        if (Physics.Raycast(myTransform.position, myTransform.forward, out rcHit, shootDistance, layerMask))
        {
            hitDistance = rcHit.distance;

            if (effectiveDistance > 0)
            {
                if (hitDistance < effectiveDistance)
                {
                    damageReduceDistance = 1;
                }
                else if (hitDistance > (effectiveDistance * 2))
                {
                    damageReduceDistance = 0.2f;
                }
                else
                {
                    // Damage falls linearly from full at the effective distance to 0.2 at twice
                    // that distance. For example, with an effective distance of 10, a hit at 15
                    // gives 0.2 + 0.8 × (5/10) = 0.6.
                    damageReduceDistance = 0.2f + 0.8f * (((effectiveDistance * 2) - hitDistance) / effectiveDistance);
                }
            }
            else
            {
                damageReduceDistance = 1;
            }
            // No effect is spawned inside SetDamage here; the surface effect is placed right
            // below, even when the target refused the damage.
            SetDamage(rcHit.collider, myTransform.position, rcHit.point, damageReduceDistance, false, false, false);

            GetHitEffect(rcHit.collider);
            SpawnHitEffect(rcHit.point, rcHit.normal);
        }
        else
        {
            // On a miss, the visual flies the full shootDistance.
            hitDistance = shootDistance;
        }
    }

    protected override void FindComponents()
    {
        base.FindComponents();

        if (myTrailRenderer == null)
        {
            myTrailRenderer = fakeBullet.GetComponentInChildren<TrailRenderer>();
        }
        myRenderer = fakeBullet.GetComponent<Renderer>();

        if (myTrailRenderer != null)
        {
            // The recycle waits for the trail's lifetime, so the trail can fade before the object
            // returns to the pool; without a trail there is no wait.
            maxWaitBeforeDestroyTime = myTrailRenderer.time;
        }
        else
        {
            maxWaitBeforeDestroyTime = 0;
        }

        fakeBuletSpeedVector = new Vector3(0, 0, fakeBuletSpeed);

        // Trail jitter runs only when trailTransform is assigned.
        makeCurveTrail = trailTransform != null;
    }
}
