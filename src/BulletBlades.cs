/*
 * Spinning blade hazard that grows from zero to full scale over prewarmTime, then spins and
 * damages whatever enters its trigger. It stops after totalDamageTime seconds or once the summed
 * damage reaches totalDamage, whichever comes first. It then shrinks back to zero, returns to the
 * parent saved in FindComponents and deactivates. OnTriggerEnter is ignored until the coroutine's
 * first frame has passed and during a short cooldown after each hit.
 */
using UnityEngine;
using System.Collections;

public class BulletBlades : Bullet
{
    public float rotationSpeed = 150;
    public float totalDamageTime = 5;
    public float prewarmTime = 0.5f;
    public float totalDamage = 200;

    Transform parTransform;

    float size;
    float damageDone;
    float lifeTime;

    bool start;
    bool cooldown;
    bool collided;

    void OnEnable()
    {
        myTransform.localRotation = Quaternion.identity;
        myTransform.localScale = new Vector3(0, 0, 0);
        // The blades are moved under the root of their hierarchy, so they no longer follow their
        // original parent while active.
        myTransform.SetParent(myTransform.root);

        StartCoroutine(RotateBlades());
    }

    IEnumerator RotateBlades()
    {
        yield return null;

        // start is set here, after a one-frame wait, so triggers touching on the spawn frame are
        // ignored.
        start = true;

        lifeTime = 0;
        while (lifeTime < prewarmTime)
        {
            lifeTime += Time.deltaTime;
            size = lifeTime / prewarmTime;

            myTransform.localScale = new Vector3(size, size, size);

            yield return null;
        }

        lifeTime = 0;
        damageDone = 0;
        while (lifeTime < totalDamageTime && damageDone < totalDamage)
        {
            myTransform.RotateAround(myTransform.position, myTransform.up, Time.deltaTime * rotationSpeed);
            // After a hit, two extra frames pass with cooldown still set, so OnTriggerEnter drops
            // contacts during those frames.
            if (cooldown)
            {
                yield return null;
                yield return null;

                cooldown = false;
            }
            lifeTime += Time.deltaTime;
            yield return null;
        }

        lifeTime = 0;
        while (lifeTime < prewarmTime)
        {
            lifeTime += Time.deltaTime;
            size = (prewarmTime - lifeTime) / prewarmTime;

            myTransform.localScale = new Vector3(size, size, size);

            yield return null;
        }


        myTransform.SetParent(parTransform);
        myTransform.gameObject.SetActive(false);
    }


    void OnTriggerEnter(Collider other)
    {
        if (!start)
        {
            return;
        }

        if (cooldown)
        {
            return;
        }

        // Colliders whose centre lies within 1 unit of the blade centre are ignored.
        if (Vector3.Distance(myTransform.position, other.transform.position) < 1)
        {
            return;
        }

        ProcessCollision(other);
    }

    protected void ProcessCollision(Collider other)
    {
        otherBullet = other.GetComponent<Bullet>();

        // Bullets fired by the same player do not collide with the blades.
        if (otherBullet != null && otherBullet.PlayerId == this.PlayerId)
        {
            return;
        }
        collided = SetDamage(other, myTransform.position, other.transform.position, 1, true, false, true);

        if (collided)
        {
            cooldown = true;
            // The counter adds the base damage, not the damage actually dealt. For example, with
            // damage 20 and totalDamage 200, the spin ends after 10 successful hits.
            damageDone += damage;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    protected override void FindComponents()
    {
        base.FindComponents();
        myTransform = transform;
        // The parent is captured in Awake and restored when the blades finish.
        parTransform = myTransform.parent;
    }
}
