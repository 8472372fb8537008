/*
 * Drives a crosshair's size and a fill-based aim indicator. A constant resize eases the crosshair
 * toward initialSize times a multiplier over one second. A temporary kick jumps to a larger size
 * and returns to the target over 0.2 s. Both coroutines write currentSize and sizeDelta, so while
 * both run the one that runs later in the frame sets the shown size. A call made while a coroutine
 * is running resets that coroutine's timer rather than starting a second one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DynamicCrosshair : MonoBehaviour {

	public RectTransform crossHair;

    // Aim Indicator
    public RectTransform aimIndicator;
    Image aimIndicatorImage;

    public Image errorImage;

    // Aim colors
    public Color aimIndicatorReadyColor;
    public Color aimIndicatorDefaultColor;


	Vector2 initialSize;
	Vector2 currentSize;
    Vector2 currentSizeTemp;

    Vector2 targetSize;

    float changeSizeMaxTime = 1f;
    float changeSizeTempMaxTime = .2f;

	bool visCorRunning;
    bool visCorTempRunning;

    bool aimIndSetReady = false;

    Coroutine changeSizeCor;
    Coroutine changeSizeCorTemp;

    float changeSizeTime;
    float changeSizeTempTime;

    float lastMultiplayer;

    GameObject myGameObject;

	void Awake () {
		// The serialized crossHair reference is replaced by this object's own RectTransform, and
		// its size at Awake becomes the base for all multipliers.
		crossHair = GetComponent<RectTransform>();
        
        initialSize = crossHair.sizeDelta;
        currentSize = targetSize = initialSize;

        aimIndicatorImage = aimIndicator.GetComponent<Image>();
        aimIndicatorImage.enabled = false;

        errorImage.enabled = false;

        myGameObject = gameObject;
    }
    
    //***********************************************



    //***********************************************
    public void ChangeAimIndicator(float coeff) {

        // A coefficient of zero hides the indicator and clears the ready state, so the next
        // nonzero value starts again from the default color.
        if (coeff == 0) {
            aimIndicatorImage.color = aimIndicatorDefaultColor;
            aimIndicatorImage.enabled = false;
            aimIndSetReady = false;
            return;
        }


        if (!aimIndicatorImage.enabled)
            aimIndicatorImage.enabled = true;

        aimIndicatorImage.fillAmount = coeff;

        // The color changes only when the fill crosses 1 in either direction: 0.8 keeps the
        // default color, 1.0 switches to the ready color, and dropping to 0.9 switches back.
        if(!aimIndSetReady && coeff >= 1) {
            aimIndSetReady = true;
            aimIndicatorImage.color = aimIndicatorReadyColor;
        } else if (aimIndSetReady && coeff < 1) {
            aimIndSetReady = false;
            aimIndicatorImage.color = aimIndicatorDefaultColor;
        }

    }


    //***********************************************
    public void ChangeSizeConstant(float multiplier) {

        // The same multiplier twice in a row does nothing; lastMultiplayer starts at 0, so the
        // first nonzero call always passes.
        if (lastMultiplayer == multiplier) return;
        lastMultiplayer = multiplier;

        // Values below 1.6 snap to 1: 1.5 gives the initial size, while 2 doubles it.
        multiplier = multiplier < 1.6 ? 1 : multiplier;

        targetSize = initialSize * multiplier;

        // If a resize is already running, resetting its timer restarts the easing from the current
        // size toward the new target.
        if (visCorRunning) {
            changeSizeTime = 0f;

        } else {
            // Unity cannot start a coroutine on an inactive object, so when the crosshair is
            // hidden the new target is stored and used by the next resize.
            if (myGameObject.activeInHierarchy) {
                changeSizeCor = StartCoroutine(ChangeSizeCor());
            }

        }
    }

    public void ChangeSizeTemp(float multiplier) {

        // The kick is relative to the current size: a multiplier of 0.5 starts at 1.5 times
        // currentSize.
        currentSizeTemp = currentSize * (1 + multiplier);

        if (visCorTempRunning) {
            changeSizeTempTime = 0f;

        } else {
            changeSizeCorTemp = StartCoroutine(ChangeSizeCorTemp());
        }
    }


    //***********************************************
    protected IEnumerator ChangeSizeCor() {
        visCorRunning = true;

        changeSizeTime = 0;
        while(changeSizeTime < changeSizeMaxTime) {
            // The start point is currentSize, which moves every frame while t grows toward 1, so
            // the size closes on the target faster than a plain linear blend.
            currentSize = Vector2.Lerp(currentSize, targetSize, changeSizeTime / changeSizeMaxTime);
            crossHair.sizeDelta = currentSize;

            changeSizeTime += Time.deltaTime;
            yield return null;
        }

        visCorRunning = false;
    }

    protected IEnumerator ChangeSizeCorTemp() {
        visCorTempRunning = true;

        changeSizeTempTime = 0;
        while (changeSizeTempTime < changeSizeTempMaxTime) {
            // Unlike the constant resize, the start point is the fixed kicked size, so the return
            // to targetSize is linear over 0.2 s.
            currentSize = Vector2.Lerp(currentSizeTemp, targetSize, changeSizeTempTime / changeSizeTempMaxTime);
            crossHair.sizeDelta = currentSize;

            changeSizeTempTime += Time.deltaTime;
            yield return null;
        }

        visCorTempRunning = false;
    }

    //***********************************************
    void OnDisable() {
        if(changeSizeCor != null || changeSizeCorTemp != null) {
            StopAllCoroutines();
        }
        // The stopped resizes start again with the next change.
        visCorRunning = false;
        // Both flags are cleared because the stopped coroutines cannot clear them, and a flag left
        // true would make the next call only reset a timer.
        visCorTempRunning = false;
    }


}
