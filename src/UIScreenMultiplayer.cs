/*
 * Multiplayer menu screen that goes online and connects through NetworkLauncher when shown, and
 * disconnects when hidden.
 */
using UnityEngine;

public class UIScreenMultiplayer : UIScreen {

    private NetworkLauncher networkLauncher;

    protected override void FindComponents() {
        base.FindComponents();

        networkLauncher = FindObjectOfType<NetworkLauncher>();
    }

    protected override void ActionsOnActivation() {
        base.ActionsOnActivation();

        // Disconnects before leaving offline mode, so the new connection starts from a
        // disconnected state.
        PhotonNetwork.Disconnect();
        PhotonNetwork.offlineMode = false;
        networkLauncher.Connect();
    }

    protected override void ActionsOnDeactivation() {
        base.ActionsOnDeactivation();

        PhotonNetwork.Disconnect();
    }
}
