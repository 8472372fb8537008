/*
 * Wires the sibling Button's click to switch the UIManager to uiType, optionally playing the click
 * sound. Before that it sets the manager's game mode, unless setGameMode is left at Empty, in
 * which case the current mode stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeModeButton : MonoBehaviour
{

    public UIScreen.UIScreenType uiType;
    public bool playClickSound = true;
    public PlayerSpawner.GameMode setGameMode = PlayerSpawner.GameMode.Empty;

    UIManager uiManager;

    void Awake()
    {
        uiManager = ObjectFinder.GetUIManager();
        Button thisButton = gameObject.GetComponent<Button>();
        thisButton.onClick.AddListener(ChangeMode);
    }

    public void ChangeMode()
    {
        if(setGameMode != PlayerSpawner.GameMode.Empty)
        {
            uiManager.GameMode = setGameMode;
        }


        uiManager.ChangeMode(uiType);
        if (playClickSound)
        {
            uiManager.clickPlay();
        }
    }
}
