/*
 * Tints a full-screen Image with a translucent colour that fades to clear over two seconds, to
 * signal damage or bonuses. Callers use the static VisualiseFlash, which finds the scene's
 * ScreenFlash on first use and picks the colour. FlashVisCor runs the fade. A new request while it
 * runs only resets the timer, so one coroutine serves overlapping flashes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenFlash : MonoBehaviour {
    private Image flashImage;

    private Color flashColorDamage = new Color(1.0f, 0.0f, 0.0f, 0.2f);
    private Color flashColorBonus = new Color(0.0f, 1.0f, 0.0f, 0.2f);
    private Color flashColorBonusLight = new Color(0.0f, 1.0f, 0.0f, 0.1f);
    private Color flashColor;

    /// <summary>
    /// True while FlashVisCor runs; it decides whether a new flash restarts the timer or starts a
    /// coroutine.
    /// </summary>
    private bool visCorRunning;
    private Coroutine flashCor;

    private float flasMaxShowTime = 2.0f;
    private float flasShowTime;

    private int damageInt;

    public enum ScreenFlashType {
        DamageForward = 0,
        DamageBackward = 1,
        DamageLeft = 2,
        DamageRight = 3,
        Heal = 4,
        BonusGreen = 5,
        BonusBlue = 6
    };

    private void Awake() {
        flashImage = GetComponent<Image>();
        visCorRunning = false;
        flashImage.color = flashColorBonusLight;
        flashImage.enabled = false;
    }

    private void VisualiseFlashInstance(ScreenFlashType _screenFlashType) {
        // Only DamageForward, Heal, BonusGreen and BonusBlue are matched; the other directional
        // damage types take the default damage red.
        switch (_screenFlashType) {
            case ScreenFlashType.DamageForward:
                flashColor = flashColorDamage;
                break;
            case ScreenFlashType.Heal:
                flashColor = flashColorBonus;
                break;
            case ScreenFlashType.BonusGreen:
                flashColor = flashColorBonus;
                break;
            case ScreenFlashType.BonusBlue:
                flashColor = flashColorBonusLight;
                break;
            default:
                flashColor = flashColorDamage;
                break;
        }

        if (visCorRunning) {
            // The running coroutine reads flashColor every frame, so the new colour shows at full
            // strength from here.
            flasShowTime = 0;
        } else {
            flashCor = StartCoroutine(FlashVisCor());
        }
    }

    protected IEnumerator FlashVisCor() {
        visCorRunning = true;
        flashImage.enabled = true;
        flasShowTime = 0;

        while (flasShowTime < flasMaxShowTime) {
            // The lerp factor is elapsed over total time. After 1 s of 2 s, damage red becomes
            // (0.5, 0, 0, 0.1). Time.deltaTime makes the fade follow the time scale.
            flashImage.color = Color.Lerp(flashColor, Color.clear, flasShowTime / flasMaxShowTime);
            flasShowTime += Time.deltaTime;
            yield return null;
        }

        flashImage.enabled = false;
        visCorRunning = false;
    }

    private void OnDisable() {
        if (flashCor != null) {
            StopAllCoroutines();
        }

        // Resets the state so the next flash after re-enabling starts a new coroutine instead of
        // only resetting a timer.
        visCorRunning = false;
        flashImage.color = flashColorBonusLight;
        flashImage.enabled = false;
    }

    public static ScreenFlash _instance;

    public static ScreenFlash instance {
        get {
            // Found on first use and cached in the public static field.
            if (_instance == null) {
                _instance = (ScreenFlash)FindObjectOfType(typeof(ScreenFlash));
            }
            return _instance;
        }
    }

    public static void VisualiseFlash(ScreenFlashType _screenFlashType) {
        instance.VisualiseFlashInstance(_screenFlashType);
    }
}
