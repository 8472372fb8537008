/*
 * Base for notification popups: ShowNotification caches the CanvasGroup and RectTransform that
 * subclasses animate, and disabling hides the panel and stops its coroutines.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPanel : MonoBehaviour {

    public Text varText;
    public float showTime;

    protected CanvasGroup cg;
    protected RectTransform rectTransform;


    public virtual void ShowNotification(string value)
    {
        cg = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();
    }

    private void OnDisable()
    {
        if (cg != null)
        {
            cg.alpha = 0.0f;
        }

        StopAllCoroutines();
    }
}
