/*
 * Drives one action button. A click sends its action type to ButtonsListener, and callers push
 * cooldown progress that fills a radial image and flashes readyColor when the cooldown ends.
 * isReady records which state is shown, so the show and hide steps run once per transition.
 * VisualiseError flashes notReadyColor.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class WeaponSpecialButtonHelper : MonoBehaviour 
{
    public ActionsController.ActionType actionType;
    
    public Color readyColor;
	public Color notReadyColor;
	public Text myText;
    public Image itemImage;

    public Image cooldownImage;
	public Image flashImage;
    
    private bool activated;
    private bool isReady;

    private void Awake()
    {
        FindComponents();
    }

    public void EnableButton(bool _enable)
    {
        gameObject.SetActive(_enable);
    }

    /// <summary>
    /// Deactivation stops a running flash coroutine mid-fade, so the flash image is hidden on each
    /// enable.
    /// </summary>
    void OnEnable()
    {
        flashImage.gameObject.SetActive(false);
    }

    void VisualiseReady()
    {
        isReady = true;
        // Unity cannot start a coroutine on an inactive object, so here the state still changes
        // but the flash is skipped.
        if( gameObject.activeInHierarchy )
            StartCoroutine(ShowFlashEffect(true));
    }
    
    public void SetText(string newText)
    {
        myText.text = newText;
    }

    public void SetItemImage(Sprite _sprite)
    {
        itemImage.sprite = _sprite;
    }

    public void VisualiseCooldown(float cdPercent)
    {
        // Entering cooldown resets the fill to 0 and returns without applying cdPercent on this
        // call. isReady starts false, so a first call with cdPercent ≤ 0 plays the ready flash.
        if(cdPercent > 0 && isReady == true)
        {
            cooldownImage.fillAmount = 0f;
            cooldownImage.enabled = true;
            isReady = false;
            return;
        }
        else if(cdPercent <= 0 && isReady == false)
        {
            cooldownImage.enabled = false;
            VisualiseReady();
        }
        cooldownImage.fillAmount = cdPercent;
    }

    public void VisualiseError()
    {
        StartCoroutine(ShowFlashEffect(false));
    }

    public void ResetCooldown()
    {
        cooldownImage.enabled = false;
        VisualiseReady();
    }

    public void RefullCooldown()
    {
        cooldownImage.enabled = true;
        isReady = false;
        // With isReady already false, neither branch runs, so this only sets the fill to full.
        VisualiseCooldown(1f);
    }

    private IEnumerator ShowFlashEffect(bool _ready)
    {
        flashImage.gameObject.SetActive(true);
        
        flashImage.color = _ready ? readyColor : notReadyColor; 

        CanvasGroup canvasGroup = flashImage.GetComponent<CanvasGroup>();
        float currentFlashTime = 0;
        float flashTime = 0.5f;
        while (currentFlashTime < flashTime)
        {
            // Alpha falls linearly from 1 over 0.5 s, so 0.25 s in it is 0.5.
            canvasGroup.alpha = (flashTime - currentFlashTime) / flashTime;
            currentFlashTime += Time.deltaTime;
            yield return null;
        }
        
        flashImage.gameObject.SetActive(false);
    }

    void OnClick()
    {
        ButtonsListener.instance.PlayerAction(actionType);
    }
    
    void FindComponents ()
    {   
        if (activated)
            return;
        
        activated = true;
        
        // set event listener
        GetComponent<Button>().onClick.AddListener(OnClick);
    }
}
