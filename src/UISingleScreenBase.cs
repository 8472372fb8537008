using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Base class, contains common functionality for each game screen
/// </summary>
public class UISingleScreenBase : MonoBehaviour
{
    /// <summary>
    /// Fade durations in seconds of real time, which keeps them independent of Time.timeScale.
    /// </summary>
    public float activateAnimTime = 0.2f;
    public float deactivateAnimTime = 0.2f;

    private bool screenActivated;

    private CanvasGroup canvasGroup;
    private bool screenLocalized;
    private Coroutine deactivateCor;
    public bool ScreenActivated
    {
        get { return screenActivated; }
    }

    protected void Awake()
    {
        FindComponents();
    }

    /// <summary>
    /// Returns null when the screen is already active, so callers must handle a null result.
    /// </summary>
    public virtual UISingleScreenBase ActivateScreen()
    {
        if (screenActivated)    //don't activate it twice
            return null;

        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        canvasGroup.interactable = true;
        screenActivated = true;

        // The object is enabled before the coroutine starts, because StartCoroutine fails on an
        // inactive object.
        gameObject.SetActive(true);

        ActionsOnActivation();
        // A fade-out still running would turn the screen off after this activation.
        if (deactivateCor != null)
            StopCoroutine(deactivateCor);
        StartCoroutine(ActivateScreenCor());

        return this;
    }

    public virtual void DeactivateScreen()
    {
        if (!screenActivated)   //don't deactivate it twice
            return;

        //disable the interaction
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();

        // Input is cut off straight away, while the visual fade still runs afterward.
        canvasGroup.interactable = false;

        ActionsOnDeactivation();

        // The flag is cleared before the fade finishes, so activating again mid-fade is allowed.
        // OnDisable then stops whichever coroutine is running.
        screenActivated = false;

        //start the co-routine which will fade out the screen
        deactivateCor = StartCoroutine(DeactivateScreenCor());
    }
    public virtual void Localize()
    {
        // Localization runs only once per screen instance.
        if (!screenLocalized)
        {
            LocalisationManager.Initialise(gameObject);
            screenLocalized = true;
        }
    }
    //the co-routine which fades in canvas groups alpha property over the course of the activateAnimTime
    protected IEnumerator ActivateScreenCor()
    {

        float effectStartTime = Time.realtimeSinceStartup;
        float effectEndTime = Time.realtimeSinceStartup + activateAnimTime;

        while (Time.realtimeSinceStartup <= effectEndTime)
        {
            // With 0.2 s, after 0.1 s alpha is 0.5. A time of 0 would divide by zero, which the
            // final assignment covers.
            canvasGroup.alpha = (Time.realtimeSinceStartup - effectStartTime) / activateAnimTime;
            yield return null;
        }
        //set the value to 1 manually (because the effect time might be too small)
        canvasGroup.alpha = 1.0f;

    }

    protected IEnumerator DeactivateScreenCor()
    {

        float effectStartTime = Time.realtimeSinceStartup;
        float effectEndTime = Time.realtimeSinceStartup + deactivateAnimTime;

        while (Time.realtimeSinceStartup <= effectEndTime)
        {
            canvasGroup.alpha = 1 - (Time.realtimeSinceStartup - effectStartTime) / deactivateAnimTime;
            yield return null;
        }
        canvasGroup.alpha = 0.0f;

        // Turning the object off only after the fade keeps it visible while it fades.
        gameObject.SetActive(false);
    }


    protected virtual void ActionsOnActivation()
    {

    }

    protected virtual void ActionsOnDeactivation()
    {

    }

    protected virtual void FindComponents()
    {

        canvasGroup = GetComponent<CanvasGroup>();
        // Every screen starts fully transparent until ActivateScreen fades it in. A CanvasGroup is
        // required.
        canvasGroup.alpha = 0.0f;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

}
