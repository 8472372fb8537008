/*
 * Blinks the Light on this object with a self-restarting coroutine: it waits blinkSpeed seconds,
 * sets the on intensity, waits again, sets the off intensity, then starts a fresh copy of itself.
 * The courWork flag keeps a second loop from starting while one runs, and OnDisable clears it
 * after stopping coroutines so the next OnEnable can begin again.
 */
using System.Collections;
using UnityEngine;

public class LightBlink : MonoBehaviour
{
    #region Variables
    private float blinkSpeed = 1f;
    
    private float llightOnIntensity = 1f;
    private float lightOffIntensity;
    private bool courWork;
    private float waitTime;
    #endregion

    #region Methods
    private void OnEnable()
    {
        StartCoroutine(blink());
    }
    private void OnDisable()
    {
        StopAllCoroutines();
        courWork = false;
    }
    IEnumerator blink()
    {
        if (!courWork)
        {
            courWork = true;
            waitTime = 0;
            while (waitTime < blinkSpeed)
            {
                waitTime += Time.deltaTime;
                yield return null;
            }
            GetComponent<Light>().intensity = llightOnIntensity;

            waitTime = 0;
            while (waitTime < blinkSpeed)
            {
                waitTime += Time.deltaTime;
                yield return null;
            }
            GetComponent<Light>().intensity = lightOffIntensity;
            courWork = false;
            StartCoroutine(blink());
        }
    }
    #endregion
}
