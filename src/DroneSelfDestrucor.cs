/*
 * Counts down a fixed lifetime every time the object is enabled, showing the remaining fraction on
 * an optional indicator, then deals 10000 ballistic damage to its own CharacterStats. Disabling
 * stops the countdown, and re-enabling restarts it from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DroneSelfDestrucor : MonoBehaviour
{
    public Image indicator;

    private float lifeTime;
    public float totalLifeTime = 5f;

    private CharacterStats cs;

    private void OnEnable()
    {
        cs = GetComponent<CharacterStats>();
        StartCoroutine(Lifetime());

    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }


    IEnumerator Lifetime()
    {
        lifeTime = 0;

        if(indicator != null)
        {
            indicator.fillAmount = 1f;
        }
        

        while (lifeTime < totalLifeTime)
        {
            if(indicator != null)
            {
                // For example, with totalLifeTime 5 and 2 seconds elapsed, the indicator shows
                // 0.6.
                indicator.fillAmount = (totalLifeTime - lifeTime) / totalLifeTime;
            }
            
            lifeTime += Time.deltaTime;

            yield return null;


        }



        cs.TakeDamage(Bullet.DamageType.Ballistic,10000,1f,cs.transform.position, Vector3.zero, 0f, 0f,-777);



    }


}
