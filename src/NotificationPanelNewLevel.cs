/*
 * Shows a level-up popup: the level string fills the localised text and picks the rank sprite,
 * then the pop-up clip plays and a coroutine destroys the panel after showTime real seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanelNewLevel : NotificationPanel {

    public Image rankImage;

    private float pauseEndTime;
    Animator animator;

    public override void ShowNotification(string _value)
    {
        base.ShowNotification(_value);

        if (varText != null)
        {
            varText.text = LocalisationManager.Translate("NewLevelText") + ": " + _value;
        }

        animator = GetComponent<Animator>();

        int lvl = 0;
        // A string that does not parse leaves lvl at 0.
        int.TryParse(_value, out lvl);

        if (rankImage != null)
        {
            rankImage.sprite = ExperienceVisualizer.GetLevelSprite(lvl);
        }


        if (cg != null && gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowNotification());
        }

        if(animator != null)
        {
            animator.Play("PopUp", 0, 0f);
        }

    }

    IEnumerator ShowNotification()
    {
        yield return null;

        // Uses unscaled time, so pausing the game does not stall the countdown.
        pauseEndTime = Time.realtimeSinceStartup + showTime;

        while(Time.realtimeSinceStartup <= pauseEndTime)
        {
            yield return null;
        }

        Destroy(gameObject);
        yield break;
    }
}
