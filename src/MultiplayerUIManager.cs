/*
 * Switches the multiplayer menu between three panels (main, server browser and server creation)
 * and keeps exactly one of them active. Awake initialises localisation, opens on the main panel
 * and looks up the menu manager. Each Activate method then hides the other two panels and calls
 * clickPlay when a menu manager was found.
 */
using UnityEngine;

public class MultiplayerUIManager : MonoBehaviour {
    public GameObject multiplayerUiPanelMain;
    public GameObject multiplayerUiPanelServerBrowser;
    public GameObject multiplayerUiPanelServerCreate;
    public ServerListUI serverListUi;
    private MenuManager menuManager;

    // Use this for initialization
    private void Awake () {

        LocalisationManager.Initialise(gameObject);

        multiplayerUiPanelMain.SetActive(true);
        multiplayerUiPanelServerBrowser.SetActive(false);
        multiplayerUiPanelServerCreate.SetActive(false);

        menuManager = ObjectFinder.GetMenuManager();
    }

    public void ActivateMainMultiplayerScreen()
    {
        // Calling this while the main panel is already showing acts as a back step: control passes
        // to the main menu UI before the panels are reset.
        if (multiplayerUiPanelMain.activeInHierarchy && menuManager != null)
        {
            menuManager.ChangeMode(UIScreen.UIScreenType.MenuMainUI);
        }

        multiplayerUiPanelMain.SetActive(true);
        multiplayerUiPanelServerBrowser.SetActive(false);
        multiplayerUiPanelServerCreate.SetActive(false);

        if (menuManager != null)
        {
            menuManager.clickPlay();
        }
    }
    public void ActivateServerBrowserScreen()
    {

        multiplayerUiPanelMain.SetActive(false);
        multiplayerUiPanelServerBrowser.SetActive(true);
        multiplayerUiPanelServerCreate.SetActive(false);
        if (menuManager != null)
        {
            menuManager.clickPlay();
        }
        // The server list is rebuilt every time the browser panel opens.
        serverListUi.PopulateServerList();
    }
    public void ActivateServerCreateScreen()
    {
        multiplayerUiPanelMain.SetActive(false);
        multiplayerUiPanelServerBrowser.SetActive(false);
        multiplayerUiPanelServerCreate.SetActive(true);

        if (menuManager != null)
        {
            menuManager.clickPlay();
        }
    }

}
