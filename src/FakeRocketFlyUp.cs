/*
 * Flies a visual rocket that turns toward straight up and speeds up for maxLifeTime seconds, then
 * returns itself to the pool. Speed is reset from startSpeed on each enable, so recycled copies
 * start slow again.
 */
using UnityEngine;
using System.Collections;

public class FakeRocketFlyUp : MonoBehaviour
{
    public float maxLifeTime;
    private float lifeTime;
    private Transform myTransform;
    private Quaternion rotation;
    public float startSpeed = 10;
    private float bulletSpeed = 10;


    void Awake()
    {
        myTransform = transform;
        rotation = Quaternion.LookRotation(Vector3.up);
    }

    protected void OnEnable()
    {
        bulletSpeed = startSpeed;
        StartCoroutine(WaitForLock());
    }

    protected IEnumerator WaitForLock()
    {
        lifeTime = 0f;
        while (lifeTime < maxLifeTime)
        {
            // Growth compounds per frame: at 0.02 s frames speed rises 2% per frame, so after one
            // second it is about 2.7 times startSpeed.
            bulletSpeed = bulletSpeed * (1 + Time.deltaTime);
            // Turns 10 × frame time of the remaining angle toward up each frame, so the heading
            // eases in rather than snapping.
            myTransform.rotation = Quaternion.Slerp(myTransform.rotation, rotation, Time.deltaTime * 10);
            myTransform.Translate(0f, 0f, bulletSpeed * Time.deltaTime, Space.Self);
            lifeTime += Time.deltaTime;
            yield return null;
        }

        gameObject.Recycle();
    }

    protected void OnDisable()
    {
        StopAllCoroutines();
    }
}
