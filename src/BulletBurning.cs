/*
 * Burning area that, on each enable, splits damage into tickCount equal ticks spread over
 * burnDuration seconds. Each tick calls ExplodeSimple at its own position without distance
 * falloff, so every enemy in range takes the same share. After burnDuration it recycles itself.
 */
using UnityEngine;
using System.Collections;

public class BulletBurning : Bullet
{
    public float burnRadius = 3;
    public float burnDuration = 10;
    public int tickCount = 10;

    Collider[] colliders;

    float burnTime;
    float lifeTime;
    float burnEverySec;

    public override void SetBullet(int newPlayerId, int newTeamId, float newDamage, float newDistance, int newTargetId)
    {
        base.SetBullet(newPlayerId, newTeamId, newDamage, newDistance, newTargetId);
    }

    void OnEnable()
    {
        StartCoroutine(BurnCoroutine());
    }

    IEnumerator BurnCoroutine()
    {
        lifeTime = 0;
        burnTime = 0;

        // damage is read only after this one-frame wait, after SetBullet has run for the spawn.
        yield return null;

        burnEverySec = burnDuration / tickCount;
        // This overrides any team scaling from SetBullet. For example, damage 100 with 10 ticks
        // over 10 s deals 10 per tick, roughly once per second.
        damageCorrected = damage / (tickCount);

        while (lifeTime < burnDuration)
        {

            if (burnTime > burnEverySec)
            {
                ExplodeSimple(Vector3.zero, Quaternion.identity, false, false);
                burnTime = 0;
            }

            burnTime += Time.deltaTime;
            lifeTime += Time.deltaTime;

            yield return null;
        }

        gameObject.Recycle();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

}
