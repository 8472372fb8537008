/*
 * Chooses which Google Play Games panel the settings screen shows. On Android the authentication
 * state selects the sign-in or the signed-in panel; elsewhere both are hidden and the Google Play
 * panel is turned off. Panels are hidden by moving them 1000 units below their anchor.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenSettings : UIScreen
{
    public GameObject gpSignInPanel;
    public GameObject gpSignedInPanel;
    public GameObject gpPanel;

    protected override void ActionsOnActivation()
    {
        // Play Games is queried only on Android; other platforms never touch its API.
        if(Application.platform == RuntimePlatform.Android)
        {
            if (GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated())
            {
                ShowSignInButton(false);
            }
            else
            {
                ShowSignInButton(true);
            }
        } else
        {
            HideGPButtons();
        }
    }
    protected override void ActionsOnDeactivation()
    {
    }

    /// <summary>
    /// Both panels must be assigned or nothing moves; true puts the sign-in panel at its anchor and
    /// pushes the signed-in panel down.
    /// </summary>
    public void ShowSignInButton(bool show)
    {
        if (gpSignedInPanel != null && gpSignInPanel != null)
        {
            Vector2 pos = new Vector2(0, 0);
            Vector2 hidePos = new Vector2(0, -1000);

            if (show)
            {
                gpSignInPanel.GetComponent<RectTransform>().anchoredPosition = pos;
                gpSignedInPanel.GetComponent<RectTransform>().anchoredPosition = hidePos;
            }
            else
            {
                gpSignInPanel.GetComponent<RectTransform>().anchoredPosition = hidePos;
                gpSignedInPanel.GetComponent<RectTransform>().anchoredPosition = pos;
            }
        }
    }

    public void HideGPButtons()
    {
        if (gpSignedInPanel != null && gpSignInPanel != null)
        {

            Vector2 hidePos = new Vector2(0, -1000);
                
            gpSignInPanel.GetComponent<RectTransform>().anchoredPosition = hidePos;
            gpSignedInPanel.GetComponent<RectTransform>().anchoredPosition = hidePos;
            gpPanel.SetActive(false);

        }
    }
}
