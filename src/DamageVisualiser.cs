/*
 * Shows incoming damage as a number and a crosshair hit marker that fade and shrink over two
 * seconds, driven by CharacterStats.OnDamageReceived while enabled. A hit during a running display
 * restarts its timer. Hits less than 0.2 s apart add up in the number, while later ones replace
 * it. A sound plays when sounds are enabled and it is not already playing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DamageVisualiser : MonoBehaviour {

    public CanvasGroup canvasGroup;
    public CanvasGroup crossHairDamageInd;
    public Text damageText;
    public AudioSource damageAudio;
    RectTransform damageTextTransform;
    RectTransform crossHaairTransform;

    Vector3 startScale = new Vector3(1, 1, 1);
    float scaleCoeff;
    float maxScaleCoeff = 1f;

    float damageMaxShowTime = 2f;
    float timeFromLastHit;
    bool visCorRunning;

    Coroutine damageVisCor;
    int damageNow;
    float damageShowTime;
    int damageInt;
    float visulisationAlpha;
    Image crossHairImage;

    void Awake()
    {
        damageTextTransform = damageText.GetComponent<RectTransform>();
        crossHaairTransform = crossHairDamageInd.GetComponent<RectTransform>();
        crossHairImage = crossHairDamageInd.GetComponent<Image>();
    }

    void OnEnable()
    {
        CharacterStats.OnDamageReceived += VisualiseDamage;
        damageText.enabled = false;
    }

    public void VisualiseDamage(float damage, float coeff)
    {
        damageInt = (int)damage;

        // The square root tempers the coefficient: coeff 4 gives a starting text scale of 2, which
        // then shrinks to 1.
        maxScaleCoeff = Mathf.Pow(coeff, 0.5f);

        crossHaairTransform.localScale = startScale * scaleCoeff;

        // While the coroutine runs, its timers are reset here instead of starting a second one.
        if (visCorRunning)
        {
            // Example: hits of 10 and 15 within 0.2 s show 25, but a hit 0.5 s later shows only
            // its own value.
            if(timeFromLastHit < 0.2f)
            {
                damageNow += damageInt;
            }
            else
            {
                damageNow = damageInt;
            }
            damageText.text = damageNow.ToString();
            timeFromLastHit = 0f;
            damageShowTime = 0f;
        }
        else
        {
            damageNow = damageInt;
            damageText.text = damageNow.ToString();
            damageVisCor = StartCoroutine(DamageVisCor());
        }
        if (SettingsManager.enableSounds && !damageAudio.isPlaying)
        {
            damageAudio.Play();
        }
    }

    protected IEnumerator DamageVisCor()
    {
        visCorRunning = true;
        damageText.enabled = true;
        crossHairImage.enabled = true;
        damageText.text = damageNow.ToString();
        damageShowTime = 0f;
        timeFromLastHit = 0f;

        while(damageShowTime < damageMaxShowTime)
        {
            // The value runs from 2 down to 0 over the display time. The crosshair gets the value
            // minus one, so it fades from 1 to 0 during the first second, while the main group
            // only drops below 1 in the second half. At 0.5 s the value is 1.5 and the crosshair
            // is at 0.5.
            visulisationAlpha = (1f - (damageShowTime / damageMaxShowTime)) * 2;
            canvasGroup.alpha = visulisationAlpha;
            crossHairDamageInd.alpha = visulisationAlpha - 1f;
            // Text scale goes linearly from maxScaleCoeff at the start to half of it at the end.
            scaleCoeff = maxScaleCoeff * (0.5f + 0.5f * ((1f - (damageShowTime / damageMaxShowTime))));
            damageTextTransform.localScale = startScale * scaleCoeff;

            damageShowTime += Time.deltaTime;
            timeFromLastHit += Time.deltaTime;
            
            yield return null;
        }

        damageText.enabled = false;
        crossHairImage.enabled = false;
        visCorRunning = false;
    }

    void OnDisable()
    {
        // Stopping here and clearing visCorRunning below means the next hit after re-enabling
        // starts a fresh display.
        if(damageVisCor != null)
        {
            StopAllCoroutines();
        }
        CharacterStats.OnDamageReceived -= VisualiseDamage;
        visCorRunning = false;
        damageText.enabled = false;
        crossHairImage.enabled = false;
    }
}
