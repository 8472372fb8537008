/*
 * Shows kill notices and quick chat messages as rows on the in-game HUD and opens or closes the
 * chat menu. Static methods reach the scene's single instance through a lazily cached lookup, so
 * callers need no reference to it. Each message instantiates a row prefab as the first child of a
 * panel, resolves player names from Photon's player list and passes them to the row's own
 * component. Chat messages also show an icon on the sender's health slider when that character can
 * be found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NetworkMsgVisualizer : MonoBehaviour
{
    /// <summary>
    /// How a message's subject relates to the local player's team; Neutral is used in modes without
    /// teams.
    /// </summary>
    public enum SenderType
    {
        Neutral = 0,
        Ally = 1,
        Enemy = 2

    }

    public UISingleScreenBase chatWindowPanel;
    public Button chatButton;


    [Space(10)]
    public RectTransform killMessagePanelRegular;
    public RectTransform killMessagePanelPlayer;
    public GameObject killRowPrefabRegular;
    public GameObject killRowPrefabMyFrag;
    public GameObject killRowPrefabMeFragged;
    public GameObject chatMessagePrefab;

    private RectTransform messagePanel;
    private GameObject killRowPrefab;
    private GameObject msgRow;
    private Transform msgRowTransform;
    private KillMessage killMessage;
    private ChatMessage chatMessage;
    private PhotonPlayer[] players;
    private PhotonPlayer player;
    private CharacterStats characterStats;
    private HealthSlider healthSlider;

    private string killerName;
    private string killedName;
    private string senderName;
    private SenderType killerType;
    private SenderType senderType;
    private List<SearchableCharacter> searchableCharacters = new List<SearchableCharacter>();
    private SearchableCharacter searchableCharacter;
    private static NetworkMsgVisualizer _instance;
    private Coroutine inactiveChatCor;
    private float inactiveTime;

    private void Awake()
    {
        searchableCharacters = CharacterStats.searhableCharacters;
        chatButton.interactable = true;
    }

    public void ShowMessageTest()
    {
        ShowKillMessageInstance(0, 0,0, KillMessage.KillMessageType.Regular);
    }

    public void ShowChatPanel(bool show)
    {
        if (chatWindowPanel != null)
        {
            if (show)
            {
                chatWindowPanel.ActivateScreen();
            }
            else
            {
                chatWindowPanel.DeactivateScreen();
            }
        }
    }

    public void SendChatMessage(int messageType)
    {
        ObjectFinder.GetPlayerSpawner().SendChatRPC(messageType, false);

        // The chat button stays disabled for two seconds after a message is sent, which limits how
        // often messages can be sent.
        inactiveChatCor = StartCoroutine(InactiveChatButtonCor());

        ShowChatPanel(false);
    }

    private IEnumerator InactiveChatButtonCor()
    {
        inactiveTime = 0f;
        chatButton.interactable = false;
        while (inactiveTime < 2f)
        {
            inactiveTime += Time.deltaTime;
            yield return null;
        }
        chatButton.interactable = true;
    }

    public void ShowKillMessageInstance(int killerId, int killedId, int killedTeamId, KillMessage.KillMessageType killMessageType)
    {
        if (killMessageType == KillMessage.KillMessageType.Regular)
        {
            killRowPrefab = killRowPrefabRegular;
            messagePanel = killMessagePanelRegular;

            //calculate sender type according to team id
            if (PlayerSpawner.TeamBasedGameMode)
            {
                // If the victim shares the local team, the killer counts as Enemy; otherwise the
                // killer counts as Ally.
                if (killedTeamId == PlayerSpawner.TeamId)
                {
                    killerType = SenderType.Enemy;
                }
                else
                {
                    killerType = SenderType.Ally;
                }
            }
            else
            {
                killerType = SenderType.Neutral;
            }


        }
        else if (killMessageType == KillMessage.KillMessageType.MyFrag)
        {
            // Kills involving the local player use their own prefabs and panel and get a fixed
            // killer type.
            killRowPrefab = killRowPrefabMyFrag;
            messagePanel = killMessagePanelPlayer;
            killerType = SenderType.Ally;

        }
        else if (killMessageType == KillMessage.KillMessageType.MeFragged)
        {
            killRowPrefab = killRowPrefabMeFragged;
            messagePanel = killMessagePanelPlayer;
            killerType = SenderType.Enemy;
        }

        //show message
        msgRow = Instantiate(killRowPrefab);
        msgRowTransform = msgRow.transform;
        // SetParent keeps world position by default, which can alter the scale under a scaled
        // canvas, so the scale is reset to 1 afterwards.
        msgRowTransform.SetParent(messagePanel);
        msgRowTransform.localScale = new Vector3(1, 1, 1);
        // Index 0 places the newest row first among the panel's children.
        msgRowTransform.SetSiblingIndex(0);


        //player identification
        players = PhotonNetwork.playerList;
        // Both names are reset to null, so an id missing from the player list leaves that name
        // null instead of reusing the previous message's name.
        killerName = null;
        killedName = null;

        for (int i = 0; i < players.Length; i++)
        {
            player = players[i];
            if (player.ID == killerId)
            {
                killerName = player.NickName;
            }
            else if (player.ID == killedId)
            {
                killedName = player.NickName;
            }
        }

        killMessage = msgRow.GetComponent<KillMessage>();
        killMessage.Initialize(killerName, killedName, killerType);
    }

    public void ShowChatMessageInstance(int senderId, int senderTeamId, int messageType)
    {
        messagePanel = killMessagePanelRegular;

        // Types 7 and above count as personal; for example, type 8 from another team is shown,
        // while type 3 from another team is dropped.
        bool messageIsPersonal = messageType >= 7;

        //if message is not personal and not my team, skip
        if (senderTeamId != PlayerSpawner.TeamId && !messageIsPersonal)
        {
            return;
        }

        // Any sender from another team that gets this far has sent a personal message and is
        // marked Enemy.
        senderType = (senderTeamId == PlayerSpawner.TeamId) ? SenderType.Ally : SenderType.Enemy;

        //show message
        msgRow = Instantiate(chatMessagePrefab);
        msgRowTransform = msgRow.transform;
        msgRowTransform.SetParent(messagePanel);
        msgRowTransform.localScale = new Vector3(1, 1, 1);
        msgRowTransform.SetSiblingIndex(0);

        chatMessage = msgRow.GetComponent<ChatMessage>();

        players = PhotonNetwork.playerList;

        senderName = null;

        for (int i = 0; i < players.Length; i++)
        {
            player = players[i];
            if (player.ID == senderId)
            {
                senderName = player.NickName + ":";
                break;
            }
        }

        // If the sender id is not in the player list, the local player's name is used.
        if(senderName == null)
        {
            senderName = PhotonNetwork.player.NickName + ":";
        }

        chatMessage.Initialize(senderName, messageType, senderType);


        //animate charactetStats
        //find search animated character
        if (searchableCharacters.Count == 0) { return; }

        for (int i = 0; i < searchableCharacters.Count; i++)
        {
            searchableCharacter = searchableCharacters[i];
            // Only player-controlled characters whose id matches the sender get the icon; the loop
            // stops at the first match even when that match has no stats.
            if(searchableCharacter.scIsPlayer && searchableCharacter.scPlayerId == senderId)
            {
                characterStats = searchableCharacter.csCharacterStats;
                if (characterStats != null)
                {
                    healthSlider = characterStats.HealthSlider;

                    if (healthSlider != null)
                    {
                        healthSlider.ShowChatMessageIcon(chatMessage.MessageSprite);
                    }
                }
                break;
            }
        }
    }

    private void OnDisable()
    {
        // Stopping coroutines and re-enabling the button keeps the chat button from staying locked
        // if the object is disabled during the two-second wait.
        if(inactiveChatCor != null)
        {
            StopAllCoroutines();
        }
        chatButton.interactable = true;
    }

    public static void ShowKillMessage(int killerId, int killedId, int killedTeamId, KillMessage.KillMessageType killMessageType)
    {
        instance.ShowKillMessageInstance(killerId, killedId, killedTeamId, killMessageType);
    }

    public static void ShowChatMessage(int senderId, int senderTeamId, int messageType)
    {
        instance.ShowChatMessageInstance(senderId, senderTeamId, messageType);
    }

    public static void HideChatMenu()
    {
        instance.ShowChatPanel(false);
    }

    /// <summary>
    /// Searches the scene on first use and keeps the result; later calls reuse it until it compares
    /// equal to null, for example after the object is destroyed.
    /// </summary>
    public static NetworkMsgVisualizer instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (NetworkMsgVisualizer)FindObjectOfType(typeof(NetworkMsgVisualizer));
            }
            return _instance;
        }
    }
}
