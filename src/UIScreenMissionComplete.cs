/*
 * Mission-complete screen that writes GameManager.UnlockBonus into its text on activation.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenMissionComplete : UIScreen {

    public Text unlockBonusText;

    GameManager gameManager;

    /// <summary>
    /// Replaces the base hooks without calling them, so this screen never toggles its depending
    /// object or canvas.
    /// </summary>
    protected override void ActionsOnActivation() {
        gameManager = ObjectFinder.GetGameManager();
        unlockBonusText.text = gameManager.UnlockBonus.ToString();
    }

    protected override void ActionsOnDeactivation() {
    }
}
