/*
 * Animates a row notification over showTime split into eight parts: one part fades it in, six hold
 * it, and one collapses the row's height to zero, after which the panel destroys itself.
 * ShowNotification records the starting size before the coroutine begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanelRow : NotificationPanel {

    public bool addPlus;

    private float partTime;
    private float pauseEndTime;
    private float pauseStartTime;

    private float startWidth;
    private float targetHeight;
    private Vector3 startDimensions;
    private Vector3 targetDimensions;

    public override void ShowNotification(string value)
    {
        base.ShowNotification(value);

        LocalisationManager.Initialise(gameObject);

        cg.alpha = 0.0f;
        // Example: a showTime of 4 gives a partTime of 0.5, so a 0.5 s fade-in, a 3 s hold and a
        // 0.5 s collapse.
        partTime = showTime / 8.0f;

        if (varText != null)
        {
            varText.text = value;
        }

        startWidth = rectTransform.rect.width;
        startDimensions = rectTransform.sizeDelta;

        targetDimensions = new Vector2(startWidth, 0);
        
        if(cg != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowNotification());
        }
    }

    IEnumerator ShowNotification()
    {
        // Alpha is held at 0 through three skipped frames before the fade starts.
        yield return null;
        yield return null;
        yield return null;

        cg.alpha = 0.0f;


        pauseEndTime = Time.realtimeSinceStartup + partTime;
        pauseStartTime = Time.realtimeSinceStartup;

        while (Time.realtimeSinceStartup <= pauseEndTime)
        {
            cg.alpha = (Time.realtimeSinceStartup - pauseStartTime) / partTime;
            yield return null;
        }

        pauseEndTime = Time.realtimeSinceStartup + (partTime * 6.0f);

        while(Time.realtimeSinceStartup < pauseEndTime)
        {
            yield return null;
        }

        pauseEndTime = Time.realtimeSinceStartup + (partTime); 

        while (Time.realtimeSinceStartup < pauseEndTime)
        {
            // The lerp factor rises from 0 to 1 as the remaining time shrinks, so the width stays
            // at startWidth while the height goes to 0.
            rectTransform.sizeDelta = Vector2.Lerp(startDimensions, targetDimensions, 1f - ((pauseEndTime - Time.realtimeSinceStartup)) / (partTime));
            yield return null;
        }

        Destroy(gameObject);
        yield break;
    }
}
