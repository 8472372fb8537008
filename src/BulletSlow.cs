/*
 * Moves a pooled projectile straight along its own forward axis at bulletSpeed each frame, adds up
 * the distance flown, and retires it once that passes shootDistance or once a collision deals
 * damage. OnEnable rearms the flags and visuals each time the pool hands the object out, and
 * OnDisable resets the distance and stops coroutines. Retirement goes through DisableBullet, which
 * either recycles at once or, with destroyWithDelay, hides the body and collider and waits out the
 * trail's time before recycling, so the trail can fade instead of vanishing.
 */
using UnityEngine;
using System.Collections;

public class BulletSlow : Bullet
{
    public bool destroyWithDelay = false;
    /// <summary>
    /// Set on enable and cleared in DisableBullet; Update and every collision handler return early
    /// while it is false, so a retired bullet waiting out its trail neither moves nor hits.
    /// </summary>
    protected bool start = false;
    /// <summary>
    /// Latches true once SetDamage reports a hit, so later enter or stay events in the same life
    /// cannot deal damage again.
    /// </summary>
    protected bool collided = false;
    protected float travelledDistance = 0;
    protected float waitBeforeDestroyTime;
    protected float maxWaitBeforeDestroyTime;

    //Destroy effect
    protected Renderer myRenderer;
    protected Collider myCollider;
    protected ParticleSystem myParticleSystem;
    protected TrailRenderer myTrailRenderer;
    protected Component myHalo;
    protected ParticleSystem.EmissionModule emission;

    private void OnEnable()
    {
        start = true;
        collided = false;

        if (destroyWithDelay)
        {
            if (myRenderer != null)
            {
                myRenderer.enabled = true;
            }
            // myCollider is used here and in WaitBeforeDestroy without a null check, so a bullet
            // using destroyWithDelay needs a Collider on its own object.
            myCollider.enabled = true;

            if (myParticleSystem != null)
            {
                emission.enabled = true;
            }
        }
        if (myTrailRenderer != null)
        {
            // Clearing drops trail points left from the previous life, so no streak is drawn from
            // the recycle spot to the new spawn spot.
            myTrailRenderer.Clear();
        }
    }

    private void OnDisable()
    {
        travelledDistance = 0;
        StopAllCoroutines();
    }

    void Update()
    {
        if (!start)
        {
            return;
        }



        myTransform.Translate(0f, 0f, bulletSpeed * Time.deltaTime, Space.Self);
        // Distance is accumulated from speed and frame time rather than measured from a start
        // point; for example bulletSpeed 40 at 0.02 s frames adds about 0.8 per frame, so a
        // shootDistance of 20 is exceeded after roughly 25 or 26 frames.
        travelledDistance += Time.deltaTime * bulletSpeed;

        if (travelledDistance > shootDistance)
        {
            DisableBullet();
        }


    }


    protected void OnCollisionEnter(Collision collision)
    {
        if (!start)
        {
            return;
        }

        if (collided)
        {
            return;
        }

        ProcessCollision(collision.collider);
    }



    private void OnTriggerEnter(Collider other)
    {
        if (!start)
        {
            return;
        }

        if (collided)
        {
            return;
        }

        ProcessCollision(other);
    }

    /// <summary>
    /// Stay events also reach ProcessCollision, so a collider ignored under the 0.5 minimum
    /// distance right after firing can still be hit once the bullet has flown far enough.
    /// </summary>
    protected void OnTriggerStay(Collider other)
    {
        if (!start)
        {
            return;
        }

        if (collided)
        {
            return;
        }

        ProcessCollision(other);
    }

    protected virtual void ProcessCollision(Collider other)
    {
        //Prevent from direct explosion after shooting
        if (travelledDistance < 0.5f)
            return;
        // collided takes SetDamage's result, so a touch that deals no damage leaves the bullet
        // live and able to hit something else.
        collided = SetDamage(other, initialPos, myTransform.position, 1f, true, true, false);
    }

    protected override void DisableBullet()
    {
        base.DisableBullet();

        // Cleared before the branch so that on the delayed path the bullet stops moving and
        // hitting while its trail fades.
        start = false;

        if (destroyWithDelay)
        {
            StartCoroutine(WaitBeforeDestroy());
        }
        else
        {
            myTransform.rotation = Quaternion.identity;
            // Recycle self
            gameObject.Recycle();
        }
    }


    //We have to find components in another place because Awake function will be called after recycling this gameobject, rthus it would be with incorrect properties
    protected override void FindComponents()
    {
        base.FindComponents();

        myTransform = GetComponent<Transform>();
        myRenderer = myTransform.GetComponent<MeshRenderer>();
        if (myRenderer == null)
        {
            myRenderer = GetComponentInChildren<MeshRenderer>();
        }
        myCollider = myTransform.GetComponent<Collider>();
        myParticleSystem = myTransform.GetComponent<ParticleSystem>();
        if (myParticleSystem == null)
        {
            myParticleSystem = GetComponentInChildren<ParticleSystem>();
        }
        if (myParticleSystem != null)
        {
            emission = myParticleSystem.emission;
        }

        myTrailRenderer = myTransform.GetComponent<TrailRenderer>();
        if (myTrailRenderer == null)
        {
            myTrailRenderer = GetComponentInChildren<TrailRenderer>();
        }
        // A missing or disabled trail gives a delay of zero, in which case WaitBeforeDestroy skips
        // its loop and recycles at once.
        if (myTrailRenderer != null && myTrailRenderer.enabled)
        {
            maxWaitBeforeDestroyTime = myTrailRenderer.time;
        }
        else
        {
            maxWaitBeforeDestroyTime = 0;
        }
    }

    protected IEnumerator WaitBeforeDestroy()
    {
        if (myRenderer != null)
        {
            myRenderer.enabled = false;
        }
        myCollider.enabled = false;

        if (myParticleSystem != null)
        {
            emission.enabled = false;
        }
        waitBeforeDestroyTime = 0;
        // Accumulates frame time up to the trail's lifetime; for example a trail time of 0.3 s at
        // 0.1 s frames ends after about three frames, then the object is recycled.
        while (waitBeforeDestroyTime < maxWaitBeforeDestroyTime)
        {
            waitBeforeDestroyTime += Time.deltaTime;
            yield return null;
        }

        myTransform.rotation = Quaternion.identity;
        gameObject.Recycle();
    }
}
