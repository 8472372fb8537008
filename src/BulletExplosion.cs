/*
 * Explosive bullet that waits one frame after it is enabled, then looks for an enemy
 * DamageReciever within 0.5 units using layerMask. The first one found becomes the direct hit
 * passed to Explode, which also applies the splash and disables the bullet.
 */
using UnityEngine;
using System.Collections;

public class BulletExplosion : Bullet
{
    protected override void FindComponents()
    {
        base.FindComponents();
        myTransform = GetComponent<Transform>();
    }

    void OnEnable()
    {
        StartCoroutine(Hit());
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }

    IEnumerator Hit()
    {
        // The wait gives SetBullet time to set layerMask and TeamId before the overlap check.
        yield return null;
        Collider insideHitCollider = null;
        Collider[] colliders = null;
        colliders = Physics.OverlapSphere(transform.position, 0.5f, layerMask);

        foreach(Collider col in colliders)
        {
            DamageReciever damageReciever = col.GetComponent<DamageReciever>();
            // The direct hit is taken only from a receiver on another team; if none is found,
            // Explode does splash damage only.
            if (damageReciever != null && damageReciever.TeamId != this.TeamId)
            {
                insideHitCollider = col;
                break;
            }
        }
        
        Explode(insideHitCollider, myTransform.position, Quaternion.identity, true);
    }
}
