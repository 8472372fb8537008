/*
 * Bombing run that starts when enabled: it can first call Explode once at its own position, then
 * moves along world Z at bulletSpeed. Each time more than maxTimeBetweenHits has built up, it
 * spawns a pooled sub-bullet from upperHitPosition and hands over its own player, team, corrected
 * damage and target. After maxLifeTime it waits timeBeforeDestroy more seconds, then recycles
 * itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class BulletAirStrike : Bullet
{
    [Space(10)]
    public GameObject subBulletPrefab;
    public Transform upperHitPosition;

    public float maxLifeTime;
    public float maxTimeBetweenHits = 0.5f;
    public float timeBeforeDestroy = 3;
    public bool setDamageAtStart;

    NavMeshHit nmHit;
    Transform hitTransform;
    Vector3 explosionPos;

    int hitPosCount;
    float timeDiff;
    float lifetime;
    float timeBetweenHits;
    int hits;
    int maxHits;
    float damageReduceDist;
    Vector3 hitPoint;


    void OnEnable()
    {
        StartCoroutine(AirStrike());
    }

    IEnumerator AirStrike()
    {

        lifetime = 0;
        timeBetweenHits = 0;

        if (setDamageAtStart)
        {
            // This blast uses the damage from the previous SetBullet, because OnEnable fires when
            // the object is spawned.
            Explode(null, myTransform.position, Quaternion.identity, false);
        }

        while (lifetime < maxLifeTime)
        {
            timeDiff = Time.deltaTime;
            lifetime += timeDiff;
            timeBetweenHits += timeDiff;

            myTransform.Translate(0, 0, bulletSpeed * timeDiff, Space.World);

            yield return null;

            if (timeBetweenHits > maxTimeBetweenHits)
            {
                // The spawn point is jittered up to one unit to either side along the anchor's
                // local X axis.
                upperHitPosition.localPosition = new Vector3(Random.Range(-1.0f, 1.0f), 0, 0);
                GameObject bullet = ObjectPoolExtensions.Spawn(subBulletPrefab, upperHitPosition.position, upperHitPosition.rotation);
                // A distance of 300 gives the sub-bullet an effective distance of 300 and a
                // raycast range capped at 100. damageCorrected becomes the sub-bullet's damage.
                bullet.GetComponent<Bullet>().SetBullet(this.PlayerId, this.TeamId, damageCorrected, 300, targetId);
                timeBetweenHits = 0;
            }
        }

        // In this phase the object no longer moves or spawns, so sub-bullets already in flight can
        // finish before it recycles.
        while (lifetime < maxLifeTime + timeBeforeDestroy)
        {
            lifetime += Time.deltaTime;
            yield return null;
        }

        DisableBullet();
    }

    protected override void CreatePool()
    {
        base.CreatePool();
        ObjectPoolExtensions.CreatePool(subBulletPrefab, 1);
    }

    protected override void DisableBullet()
    {
        base.DisableBullet();
        // The rotation is reset before the object goes back to the pool, so the next spawn starts
        // from identity.
        myTransform.rotation = Quaternion.identity;
        gameObject.Recycle();
    }

    void OnDisable()
    {
        // Stopping the coroutine on disable makes the next enable start a fresh run.
        StopAllCoroutines();
    }

    protected override void FindComponents()
    {
        base.FindComponents();
        myTransform = GetComponent<Transform>();
    }
}
