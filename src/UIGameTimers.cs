/*
 * Drives two countdown displays: a slider that fills while the respawn button is locked, and a
 * panel that counts whole seconds down to a game restart. Each countdown runs as a coroutine that
 * OnDisable stops. The restart panel stays visible when its count ends and is hidden again on the
 * next enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIGameTimers : MonoBehaviour 
{
    public Slider cooldownSlider;
    public Button respawnButton;
    public RectTransform gameRestartCountDownPanel;
    public Text gameRestartCountDownTimer;

    private float cooldownTime;
    private float coeff;

    private float restartCoolDownTime;

	public void OnEnable() 
    {
        gameRestartCountDownPanel.gameObject.SetActive(false);
	}

    public void StartRespawnCooldown(float cd)
    {
        // A zero or negative cooldown unlocks the button at once and leaves the slider full.
        if(cd > 0)
            StartCoroutine(RespawnUiCooldown(cd));
        else
        {
            respawnButton.interactable = true ;
            cooldownSlider.value = 1;
            cooldownSlider.enabled = false;
        }
    }

    public void StartRestartCooldown(float cd)
    {
        if(cd > 0)
            StartCoroutine(RestartUiCooldown (cd));
    }

    IEnumerator RespawnUiCooldown(float maxCooldownTime)
    {
        cooldownTime = 0;
        coeff = 0;
        cooldownSlider.value = 0;
        respawnButton.interactable = false;
        cooldownSlider.enabled = true;
        while (coeff < 1f)
        {
            cooldownTime += Time.deltaTime;
            // Mathf.Lerp clamps its factor to 1, so once a frame lasts 0.01 s or more, coeff
            // equals elapsed/max. With max 3 s, 1.5 s in gives 0.5.
            coeff = Mathf.Lerp(coeff, cooldownTime/maxCooldownTime, Time.deltaTime * 100);
            cooldownSlider.value = coeff;
            yield return null;
        }
        respawnButton.interactable = true;
        cooldownSlider.enabled = false;
    }

    IEnumerator RestartUiCooldown(float maxCooldownTime)
    {
        Debug.Log("IEnumerator RestartUiCooldown(float maxCooldownTime) " + maxCooldownTime);

        LocalisationManager.Initialise(gameRestartCountDownPanel.gameObject);
        gameRestartCountDownPanel.gameObject.SetActive(true);
        restartCoolDownTime = maxCooldownTime;
        int secondLeft = (int) maxCooldownTime;

        // Start value for the change check. The text is rewritten only when the truncated second
        // changes, so 2.7 s left shows 2.
        int lastSecondsLeft = 99;
        while(restartCoolDownTime > 0f)
        {
            restartCoolDownTime -= Time.deltaTime;
            secondLeft = (int) restartCoolDownTime;

            if(secondLeft != lastSecondsLeft)
            {
                gameRestartCountDownTimer.text = secondLeft.ToString();
                lastSecondsLeft = secondLeft;
            }
            yield return null;
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }
	
}
