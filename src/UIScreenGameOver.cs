/*
 * Game-over screen that, on activation, shows the winner or loser panel according to
 * GameManager.Win and offers the restart button only in offline mode.
 */
using UnityEngine;

public class UIScreenGameOver : UIScreen {

    public GameObject winnerPanel;
    public GameObject looserPanel;
    public GameObject restartButton;

    private GameManager gameManager;
    private bool win;

    protected override void ActionsOnActivation() {
        base.ActionsOnActivation();
        // GameManager is looked up on every activation rather than cached.
        gameManager = ObjectFinder.GetGameManager();
        win = gameManager.Win;
        winnerPanel.SetActive(win);
        looserPanel.SetActive(!win);
        restartButton.SetActive(PhotonNetwork.offlineMode);
    }

    protected override void ActionsOnDeactivation() {
        base.ActionsOnDeactivation();
    }
}
