/*
 * Swaps the sign-in and sign-out buttons by setting one's world position to the origin and moving
 * the other 1000 units down.
 */
using UnityEngine;
using UnityEngine.UI;

public class PGSButtonManager : MonoBehaviour {

    public RectTransform signInButton;
    public RectTransform signOutButton;

    private Vector2 hidePos = new Vector2(0, -1000);
    private Vector2 activePos = new Vector2(0, 0);

    public void SetSignInMode(bool signInMode)
    {
        signInButton.position = signInMode? activePos :  hidePos;
        signOutButton.position = signInMode ? hidePos : activePos;
    }
}
