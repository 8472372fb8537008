/*
 * Half a second after this object is enabled, it activates target if target is inactive;
 * realtimeSinceStartup keeps the wait running even when timeScale is zero.
 */
using UnityEngine;
using System.Collections;

public class EnablePause : MonoBehaviour
{
    public GameObject target;

    void OnEnable()
    {
        StartCoroutine(EnableCour());
    }

    IEnumerator EnableCour()
    {
        float pauseTime = Time.realtimeSinceStartup + 0.5f;

        while (Time.realtimeSinceStartup < pauseTime)
        {
            yield return null;
        }

        if (!target.activeSelf)
            target.SetActive(true);
    }
}
