/*
 * Damages everything around a fixed point on a timer: while enabled, a coroutine adds up frame
 * time and, each time it passes maxDamageCooldown, calls SetDamage on every searchable character
 * within shootDistance scaled by the object's x scale, skipping itself and members of myTeamId.
 * OnEnable sets TeamId and PlayerId to −777 and copies damage into damageCorrected before the
 * first tick can happen.
 */
using UnityEngine;
using System.Collections;

public class DamagingForceField : Bullet
{
    private float distance;
    private Collider otherCol;
    public int myTeamId = -777;
    public float maxDamageCooldown = 1;

    void Awake()
    {
        myTransform = transform;
    }

    void OnEnable()
    {
        StartCoroutine(DamageAllInCollider());
        TeamId = -777;
        PlayerId = -777;
        damageCorrected = damage;
    }

    private IEnumerator DamageAllInCollider()
    {
        float damageCooldown = 0;
        while (true)
        {
            damageCooldown += Time.deltaTime;
            // Strictly greater, and the counter resets to zero so leftover time is dropped; for
            // example with a 1 s cooldown and 0.3 s frames ticks land at 1.2 s and 2.4 s.
            if (damageCooldown > maxDamageCooldown)
            {
                DemageAllInCol();
                damageCooldown = 0;
            }
            yield return null;
        }


    }

    private void DemageAllInCol()
    {
        // The radius follows the x scale; for example scale 2 and shootDistance 5 give a radius of
        // 10.
        hitDistance = myTransform.localScale.x * shootDistance;
        searchableCharacters = CharacterStats.searhableCharacters;
        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            if (searchableCharacters[i].scTransform == myTransform) continue; //causing RectTransform does not have Transform interface error if transforms are null
            if (searchableCharacters[i].scTeamId == myTeamId) continue;
            distance = Vector3.Distance(searchableCharacters[i].scTransform.position, myTransform.position);
            if (distance < hitDistance)
            {
                // The collider is taken from the character's own object.
                otherCol = searchableCharacters[i].GetComponent<Collider>();
                SetDamage(otherCol, myTransform.position, myTransform.position, 1, false, false, false);
            }
        }

    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

}
