/*
 * Artillery strike that, once enabled, waits timeBetweenHits before each of its hitPositions in
 * order. For each one it spawns a pooled sub-bullet 20 units above the point, aimed straight down,
 * with this shot's player, team, corrected damage and target. When every position has been used,
 * it resets its rotation and recycles itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.AI;

public class BulletArtStrike : Bullet
{
    public GameObject subBulletPrefab;
    public Transform[] hitPositions;
    public float timeBetweenHits = 1;

    float lifetime;
    int hitCount;
    float damageReduceDist;
    NavMeshHit nmHit;

    Vector3 upperPoint;
    GameObject bullet;

    void OnEnable()
    {
        StartCoroutine(ArtillaryStrike());
    }

    IEnumerator ArtillaryStrike()
    {
        lifetime = 0;
        hitCount = 0;

        // The number of shells equals hitPositions.Length; an empty array recycles the object
        // after the first frame.
        while(hitCount < hitPositions.Length)
        {
            lifetime += Time.deltaTime;
            yield return null;
            if(lifetime > timeBetweenHits)
            {
                SpawnExplosion(hitPositions[hitCount].position);

                hitCount++;
                lifetime = 0;
            }
        }

        DisableBullet();
    }

    void SpawnExplosion(Vector3 explosionPos)
    {
        
        // Because the shell starts 20 units straight above the target, LookRotation points it
        // straight down at the target.
        upperPoint = new Vector3(explosionPos.x, explosionPos.y + 20, explosionPos.z);

        GameObject bullet = ObjectPoolExtensions.Spawn(subBulletPrefab, upperPoint, Quaternion.LookRotation(explosionPos - upperPoint));
        // A distance of 200 gives the shell an effective distance of 200 and a raycast range
        // capped at 100.
        bullet.GetComponent<Bullet>().SetBullet(this.PlayerId, this.TeamId, damageCorrected, 200f, targetId);
    }

    protected override void FindComponents()
    {
        base.FindComponents();
    }

    protected override void CreatePool()
    {
        base.CreatePool();
        ObjectPoolExtensions.CreatePool(subBulletPrefab, 1);
    }

    protected override void DisableBullet()
    {
        base.DisableBullet();
        transform.rotation = Quaternion.identity;
        gameObject.Recycle();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

}
