/*
 * Shows the stored player name in this object's InputField or Text and copies it to the Photon
 * nickname. Every enabled handler subscribes to one static event, so a name saved through
 * SetPlayerName refreshes all of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameHandler : MonoBehaviour
{
    private static string playerNamePrefKey = "PlayerName";

    public static event NameUpdateEvent OnNameUpdateEvent;

    public delegate void NameUpdateEvent();

    private void Start()
    {
        UpdateName();
    }

    private void UpdateName()
    {
        string playerName = string.Empty;

        InputField inputField = GetComponent<InputField>();
        if (inputField != null)
        {
            // Without a saved key, the field keeps its current text and the nickname is set to an
            // empty string.
            if (PlayerPrefs.HasKey(playerNamePrefKey))
            {
                playerName = PlayerPrefs.GetString(playerNamePrefKey);
                if (string.IsNullOrEmpty(playerName))
                {
                    playerName = "Player";
                }

                inputField.text = playerName;
            }
        }
        else
        {
            playerName = PlayerPrefs.GetString(playerNamePrefKey);
            if (string.IsNullOrEmpty(playerName))
            {
                playerName = "Player";
            }

            // Requires a Text component when there is no InputField.
            Text nameText = GetComponent<Text>();
            nameText.text = playerName;
        }

        PhotonNetwork.player.NickName = playerName;
    }

    public void SetPlayerName(string value)
    {
        PlayerPrefs.SetString(playerNamePrefKey, value);
        // Invoked without a null check, so at least one handler must be enabled when this runs.
        OnNameUpdateEvent();
    }

    private void OnEnable()
    {
        OnNameUpdateEvent += UpdateName;
    }

    private void OnDisable()
    {
        OnNameUpdateEvent -= UpdateName;
    }
}
