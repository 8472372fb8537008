/*
 * One entry in a room list. SetServerListElement stores the room's name, version and password, and
 * picks a normal or dimmed background depending on whether the game version matches. It also shows
 * a lock when a password is set and fills the text fields with readable titles from SceneLoader.
 * SetHighlighted swaps between the highlight colour and that stored background, and tells the
 * owning ServerListUI which entry is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerListElementUI : MonoBehaviour {

    public CanvasGroup locakedCg;

    public Text customRoomNameText;
    public Text playersText;
    public Text mapText;
    public Text modeText;
    public Text difficultyText;

    public Color baseColor;
    public Color inactiveColor;
    public Color highlightedColor;

    public Image backgroundImage;

    private Color defaultColor;

    private ServerListUI serverListUI;

    [SerializeField]
    private string roomName;
    [SerializeField]
    private string version;
    [SerializeField]
    private bool versionIsOk;

    private string password;
    private bool isProtected;

    public string RoomName {
        get {
            return roomName;
        }

        set {
            roomName = value;
        }
    }

    public string Version {
        get {
            return version;
        }

        set {
            version = value;
        }
    }

    public string RoomPassword {
        get {
            return password;
        }

        set {
            password = value;
        }
    }

    public ServerListUI ServerListUI {
        set {
            serverListUI = value;
        }
    }

    public void SetServerListElement(bool gameVersionCoincides, string newRoomName, string newVersion, string newPassword, string newCustomRoomName, string newPlayers, string newMap, string newMode, string newDiff) {
        password = newPassword;
        // An empty or null password counts as unprotected.
        isProtected = !string.IsNullOrEmpty(password);

        RoomName = newRoomName;
        Version = newVersion;

        // Kept so that removing the highlight restores the version-dependent colour rather than
        // baseColor.
        defaultColor = gameVersionCoincides ? baseColor : inactiveColor;
        backgroundImage.color = defaultColor;
        // The lock is shown or hidden through its alpha alone.
        locakedCg.alpha = isProtected ? 1 : 0;

        customRoomNameText.text = newCustomRoomName;
        playersText.text = newPlayers;

        mapText.text = SceneLoader.GetSceneTitle(newMap);
        modeText.text = SceneLoader.GetGameModeTitle(newMode);
        difficultyText.text = SceneLoader.GetDifficultyTitle(newDiff);
    }

    public void SetHighlighted(bool highlighted) {
        if (highlighted) {
            backgroundImage.color = highlightedColor;
            // Needs the ServerListUI property to have been assigned first.
            serverListUI.SetHighlighedElement(this);
        } else {
            backgroundImage.color = defaultColor;
        }
    }
}
