/*
 * Animates a pooled nuclear explosion: the light flashes up and fades while the mushroom head
 * rises, then the object is recycled once maxLifeTime has passed.
 */
using UnityEngine;
using System.Collections;

public class NuclearExplosionEffect : HitEffect
{
    public Transform mushroomHead;

    Light explosionLight;
    Vector3 mushroomHeadDestination = new Vector3(0f, 6f, 0f);
    Vector3 mushroomHeadStartPos = new Vector3(0f, 1f, 0f);
    float targetLightIntensity = 0.5f;

    protected override IEnumerator Shoot()
    {
        explosionLight.intensity = 0f;
        // Reset on every shot because pooled instances are reused.
        mushroomHead.localPosition = mushroomHeadStartPos;
        float lifetime = 0f;

        while (lifetime < maxLifeTime)
        {
            lifetime += Time.deltaTime;
            if (lifetime < 2f)
            {
                if (lifetime < 0.5f)
                    explosionLight.intensity = Mathf.Lerp(0f, targetLightIntensity, lifetime / 0.5f);
                else
                    explosionLight.intensity = Mathf.Lerp(targetLightIntensity, 0f, (lifetime - 0.5f) / 1.5f);
            }
            float coeff = lifetime / maxLifeTime;
            // The blend factor grows with lifetime, so the head starts rising slowly from (0,1,0)
            // and closes in on (0,6,0) faster as the effect ages.
            mushroomHead.localPosition = Vector3.Lerp(mushroomHead.localPosition, mushroomHeadDestination, coeff * Time.deltaTime * 15);

            yield return null;
        }

        gameObject.Recycle();
    }

    protected override void FindComponents()
    {
        base.FindComponents();
        explosionLight = GetComponentInChildren<Light>();
    }
}
