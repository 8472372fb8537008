/*
 * Turns a press and release on a touchpad image into weapon commands, and shows the current
 * weapon's state. OnPointerDown stores where the press began, and OnPointerUp measures the
 * horizontal distance to the release. Past a third of the pad's width either way it asks
 * ButtonsListener to swap weapons; otherwise it requests a reload. Touch platforms read positions
 * from the pointer event, and other platforms from Input.mousePosition. The remaining public
 * methods are called from outside to update the sprite, heat, reload and ammo displays and to
 * flash an error image.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Image))]
public class WeaponSwipeManager : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Image weaponImage;
    public Image overheatImage;
    public Image errorImage;
    public Image reloadImage;
    public Text ammoText;

    private ButtonsListener buttonListener;
    
    private Vector2 pointerDelta;

    private bool touchSupported;
    
    private int m_Id = -1; // Use this for tracking the cursor.
    private Vector3 m_StartPos;
    private Vector2 m_Center;
    private Image m_Image;
    private Vector2 m_PreviousMouse;

    private CanvasGroup errorCanvasGroup;

    private string ammoInInventoryText;
    private string ammoInClipText;

    private float touchPadWidth;

    private float currentFlashTime;
    private bool errorCorRunning;

    private bool overHealImageEnabled;
    private bool reloadImageActive;

    void Start()
    {
        m_Image = GetComponent<Image>();
        m_Center = m_Image.transform.position;

        // Only Android and iPhone players count as touch; every other platform uses the mouse
        // position.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            touchSupported = true;
        }
        // Width is read once here, so the swipe threshold does not follow later resizes.
        touchPadWidth = transform.GetComponent<RectTransform>().rect.width;

        buttonListener = ObjectFinder.GetButtonsListener();
        errorCanvasGroup = errorImage.GetComponent<CanvasGroup>();

        errorImage.gameObject.SetActive(false);
    }

    public void OnPointerDown(PointerEventData data)
    {
        m_Id = data.pointerId;

        if (touchSupported)
        {
            m_Center = data.position;
        }
        else
        {
            m_Center = Input.mousePosition;
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        // The delta is read from this pointer, as OnPointerDown read its centre.
        if (touchSupported)
            pointerDelta = data.position - m_Center;
        else
            pointerDelta = (Vector2)Input.mousePosition - m_Center;


        m_Id = -1;

        // Only x is tested. For example, with a 300-wide pad the threshold is 100, so +150 swaps
        // right and -50 is a tap that reloads.
        if (pointerDelta.x > touchPadWidth/3f)
        {
            Swipe(true);
        }
        else if (pointerDelta.x < -touchPadWidth / 3f)
        {
            Swipe(false);
        }
        else
        {
            Tap();
        }
    }

    private void Swipe(bool swipeRight)
    {
        buttonListener.PlayerWeaponSwap(swipeRight);
    }

    private void Tap()
    {
        buttonListener.PlayerAction(ActionsController.ActionType.Reload);
    }

    public void SetSprite(Sprite newSprite)
    {
        // A null sprite leaves the current one in place.
        if (newSprite != null)
        {
            weaponImage.sprite = newSprite;
        }
    }

    public void SetHeat(float heatPercent)
    {
        // Negative heat hides the bar. Exactly 0 changes neither flag and leaves a visible bar
        // shown at zero fill.
        if (heatPercent < 0 && overHealImageEnabled == true)
        {
            overheatImage.fillAmount = 0f;
            overheatImage.enabled = false;
            overHealImageEnabled = false;
            return;
        }
        else if (heatPercent > 0 && overHealImageEnabled == false)
        {
            overheatImage.enabled = true;
            overHealImageEnabled = true;
        }
        overheatImage.fillAmount = heatPercent;
    }

    public void SetText(int ammoInInventory, int ammoInClip)
    {
        // Unlimited ammo in inventory shows as infinite and 0 as a dash. An empty clip also shows a
        // dash, for example " - / ∞ ".
        if (ammoInInventory == WeaponManager.UNLIMITED_AMMO)
        {
            ammoInInventoryText = " ∞ ";
        }
        else if (ammoInInventory == 0)
        {
            ammoInInventoryText = " - ";
        }
        else
        {
            ammoInInventoryText = ammoInInventory.ToString();
        }

        if (ammoInClip == 0)
        {
            ammoInClipText = " - ";
        }
        else
        {
            ammoInClipText = ammoInClip.ToString();
        }
        // For example, 12 in the clip and 30 in inventory give "12/30".
        ammoText.text = ammoInClipText + "/" + ammoInInventoryText;
    }

    public void SetText(int ammoInInventory)
    {
        // Writes the inventory count alone, without a clip part.
        if (ammoInInventory == -999)
        {
            ammoText.text = " ∞ ";
        }
        else if (ammoInInventory == 0)
        {
            ammoText.text = " - ";
        }
        else
        {
            ammoText.text = ammoInInventory.ToString();
        }
    }


    void OnDisable()
    {
        // A flash stopped by the disable starts again with the next error.
        errorCorRunning = false;
        errorImage.gameObject.SetActive(false);
    }

    public void VisualiseError()
    {
        // Calls made while a flash runs are dropped rather than restarting it.
        if (errorCorRunning == true)
            return;

        // A coroutine cannot start on an inactive object, so errors that arrive while hidden show
        // nothing.
        if (isActiveAndEnabled)
            StartCoroutine(ShowFlashEffect());
    }

    private IEnumerator ShowFlashEffect()
    {
        errorCorRunning = true;
        errorImage.gameObject.SetActive(true);
        currentFlashTime = 0;
        float flashTime = 0.25f;
        while (currentFlashTime < flashTime)
        {
            // Alpha fades from 1 to 0 over 0.25 s, so 0.1 s in it is 0.6.
            errorCanvasGroup.alpha =  (flashTime - currentFlashTime) / flashTime;
            
            currentFlashTime += Time.deltaTime;
            yield return null;
        }
        
        errorImage.gameObject.SetActive(false);
        errorCorRunning = false;
    }

    public void VisualiseReload(float reloadPercent)
    {
        // The bar is shown while reload is below 1 and hidden at 1 or more. For example, 0.4 fills
        // 40%, then 1.0 clears it.
        if (reloadPercent >= 1 && reloadImageActive == true)
        {
            reloadImage.fillAmount = 0f;
            reloadImage.enabled = false;
            reloadImageActive = false;
            return;
        }
        else if (reloadPercent < 1 && reloadImageActive == false)
        {
            reloadImage.enabled = true;
            reloadImageActive = true;
        }
        reloadImage.fillAmount = reloadPercent;
    }
}
