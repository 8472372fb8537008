/*
 * Gives a spawned effect a timed life. After a start delay it switches on an optional linked
 * object. Over the remaining time it can shrink the object's scale and any child LineRenderer's
 * width toward zero, then it either deactivates the object or passes it to Recycle. OnEnable
 * resets size, width, linked object and sound, then starts LifeTime. OnDisable stops it, so the
 * next enable begins a fresh timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectLifetime : MonoBehaviour
{
    public float maxLifeTime = 1.5f;
    public float startDelayTime = 1;
    public bool justDisablie;
    public bool collapse;
    public bool randomSoundPitch;

    public GameObject ps;
    public float startSize = 2;

    AudioSource audioEffect;

    float collapseCoef;
    float currentWidth;
    /// <summary>
    /// operateTime is maxLifeTime minus startDelayTime and is fixed in Awake; with the defaults it
    /// is 0.5 seconds.
    /// </summary>
    float lifetime, operateTime, maxBeamPower;
    bool collapseLr = false;
    LineRenderer lr;
    Transform myTransform;
    void Awake()
    {
        audioEffect = GetComponent<AudioSource>();
        myTransform = transform;
        operateTime = maxLifeTime - startDelayTime;
        lr = GetComponentInChildren<LineRenderer>();
        if(lr != null)
        {
            collapseLr = true;
            // The starting width is stored so each enable can restore the beam after it has been
            // narrowed.
            maxBeamPower = lr.startWidth;
        }
    }

    void OnEnable()
    {
        // A collapsed copy back from the pool starts at its full size again.
        if (collapse)
        {
            myTransform.localScale = Vector3.one * startSize;
        }
        StartCoroutine(LifeTime());
        if (SettingsManager.enableSounds && audioEffect != null)
        {
            audioEffect.Play();
        }
        if(lr != null)
        {
            lr.startWidth = maxBeamPower;
            lr.endWidth = maxBeamPower;
        }
        if(ps != null)
        {
            ps.SetActive(false);
        }
        if (audioEffect != null)
        {
            if (randomSoundPitch)
            {
                audioEffect.pitch = Random.Range(0.8f, 1.2f);
            }
            if (SettingsManager.enableSounds)
            {
                audioEffect.Play();
            }
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
    IEnumerator LifeTime()
    {
        lifetime = 0;
        while(lifetime < startDelayTime)
        {
            lifetime += Time.deltaTime;
            yield return null;
        }
        if(ps != null)
        {
            ps.SetActive(true);
        }
        lifetime = 0;
        while (lifetime < operateTime)
        {
            lifetime += Time.deltaTime;
            yield return null;
            if (collapse)
            {
                // The factor falls linearly from 1 toward 0 over operateTime; with the defaults,
                // at lifetime 0.25 it is 0.5 and the scale is 2 * 0.5 = 1.
                collapseCoef = (operateTime - lifetime) / operateTime;
                myTransform.localScale = Vector3.one * startSize * collapseCoef;
            }
            if (collapseLr && lr != null && lifetime < maxLifeTime - 1)
            {
                currentWidth = (operateTime - lifetime) / operateTime * maxBeamPower;
                // Widths under 0.05 snap to zero; with maxBeamPower 1 and operateTime 0.5, the
                // beam vanishes once lifetime passes 0.475.
                if (currentWidth < 0.05f)
                {
                    currentWidth = 0;
                }
                lr.startWidth = currentWidth;
                lr.endWidth = currentWidth;
            }
        }
        if (justDisablie)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.Recycle();
        }
    }
}
