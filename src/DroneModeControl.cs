/*
 * A UI button flips a static defensive/offensive flag that every instance shares and swaps the
 * button's sprite to match. It then pushes the new mode to the active Ai component of each
 * character owned by the local player whose power is not zero. If a flash image is set, it fades
 * that image out over half a second after each switch.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(Button))]
public class DroneModeControl : MonoBehaviour {

    [SerializeField]
    public static bool defenciveMode = true;

    public Image flashImage;
    public Sprite defenciveSprite;
    public Sprite offensiveSprite;

    Image buttonImage;

    //-----------------------------------
    public static bool DefenceMode {
        get {
            return defenciveMode;
        }
    }



  //-----------------------------------
  void Awake() {
        buttonImage = GetComponent<Image>();

        // Reset on each Awake, so a newly loaded control starts in defensive mode even if the
        // static was left offensive by an earlier scene.
        defenciveMode = true;

        GetComponent<Button>().onClick.AddListener(() => {
            SwitchDroneMode();
        });

        buttonImage.sprite = defenciveMode ? defenciveSprite : offensiveSprite;
  }

    //-----------------------------------
    //-----------------------------------
    Ai ai;
    int myPlayerId;
    public void SwitchDroneMode() {
        defenciveMode = !defenciveMode;
        buttonImage.sprite = defenciveMode ? defenciveSprite : offensiveSprite;

        SetDroneMode(defenciveMode);

        // Stops a fade that is still running, so two coroutines never write the flash alpha at the
        // same time.
        if(buttonFlashCor != null) {
            StopCoroutine(buttonFlashCor);
        }

        // Тут блинк перекраски дрона
        if (flashImage != null) {
            buttonFlashCor = StartCoroutine(ShowFlashEffect());
        }

    }


    //-----------------------------
    void SetDroneMode(bool mode) {
        myPlayerId = PlayerSpawner.PlayerId;
        
        // Only characters with the local player's id and nonzero power are changed; characters
        // without an Ai, or with a disabled one, are skipped.
        foreach (SearchableCharacter sc in CharacterStats.searhableCharacters) {

            if (sc.scPlayerId != myPlayerId) continue;
            if (sc.scPower == 0) continue;

            ai = sc.GetComponent<Ai>();
            if (ai == null) continue;

            if(ai.isActiveAndEnabled) {
                ai.SetDroneMode(mode);
            }


        }


    }



    #region Cosmetic
    Coroutine buttonFlashCor;

    IEnumerator ShowFlashEffect() {
        flashImage.gameObject.SetActive(true);

        var canvasGroup = flashImage.GetComponent<CanvasGroup>();

        float currentFlashTime = 0f;
        float flashTime = .5f;
        while (currentFlashTime < flashTime) {
            // Alpha falls linearly from 1 to 0; for example, after 0.25 s it is (0.5 - 0.25) / 0.5
            // = 0.5.
            canvasGroup.alpha = (flashTime - currentFlashTime) / flashTime;
            currentFlashTime += Time.deltaTime;
            yield return null;
        }

        flashImage.gameObject.SetActive(false);
    }


    void OnDisable() {
        StopAllCoroutines();

        // A stopped fade would leave the flash image showing, so it is hidden here.
        if (flashImage != null) {
            flashImage.gameObject.SetActive(false);
        }

    }

    #endregion
}
