/*
 * Shows one network chat message: the sender name coloured by side, a localised text for command
 * types, and an icon for commands and emoticons. Initialize maps the numeric type id through
 * ChatMessageType to a text key and a sprite. It then starts a coroutine that holds the message,
 * fades its CanvasGroup over the last effectTime seconds and hands the object to Recycle.
 */
using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ChatMessage : MonoBehaviour
{
    /// <summary>
    /// Member order is part of the wire format, since Initialize casts the received int to this
    /// enum; for example id 8 becomes EmoticonHappy. The placeholder members have no case, so they
    /// and any out-of-range id fall to default and show neither text nor icon.
    /// </summary>
    public enum ChatMessageType
    {
        Yes,
        No,
        Attack,
        Protect,
        Help,
        Fallback,
        CommandPlaceHolder1,
        CommandPlaceHolder2,
        EmoticonHappy,
        EmoticonSmile,
        EmoticonSad,
        EmoticonAngry,
        EmoPlaceHolder1,
        EmoPlaceHolder2
    }

    public Text senderNameText;
    public Text messageText;
    public Image messageImage;
    public float lifeTime = 3f;

    public Color enemyColor;
    public Color allyColor;

    public Sprite messageIconYes;
    public Sprite messageIconNo;
    public Sprite messageIconAttack;
    public Sprite messageIconProtect;
    public Sprite messageIconHelp;
    public Sprite messageIconFallback;
    public Sprite messageIconEmoticonHappy;
    public Sprite messageIconEmoticonSmile;
    public Sprite messageIconEmoticonSad;
    public Sprite messageIconEmoticonAngry;

    ChatMessageType messageType;
    private string messageTextKeyYes = "MsgYesText";
    private string messageTextKeyNo = "MsgNoText";
    private string messageTextKeyAttack = "MsgAttackText";
    private string messageTextKeyProtect = "MsgHoldPositionText";
    private string messageTextKeyHelp = "MsgHelpText";
    private string messageTextKeyFallback = "MsgFallbackText";

    private string messageTextKey;
    private Sprite messageSprite;
    /// <summary>
    /// Sprite chosen by the last Initialize; null for placeholder or unknown type ids.
    /// </summary>
    public Sprite MessageSprite
    {
        get
        {
            return messageSprite;
        }
    }

    /// <summary>
    /// Shared by both phases of ChatMessageLifetime, first as the end of the hold and then as the
    /// end of the fade.
    /// </summary>
    private float showEndTime;
    /// <summary>
    /// Fade length, taken out of lifeTime rather than added to it.
    /// </summary>
    private float effectTime = 0.5f;
    CanvasGroup canvasGroup;

	void Awake()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
	}

    public void Initialize (string senderName, int messageTypeId, NetworkMsgVisualizer.SenderType senderType)
    {
        senderNameText.text = senderName;
        Color senderNameColor = senderType == NetworkMsgVisualizer.SenderType.Ally ? allyColor : enemyColor;
        senderNameText.color = senderNameColor;
        messageText.color = Color.white;
        // Restores full opacity, since an earlier fade on this object leaves alpha near 0.
        canvasGroup.alpha = 1f;

        switch((ChatMessageType)messageTypeId)
        {
            case ChatMessageType.Yes:
                messageTextKey = messageTextKeyYes;
                messageSprite = messageIconYes;
                break;
            case ChatMessageType.No:
                messageTextKey = messageTextKeyNo;
                messageSprite = messageIconNo;
                break;
            case ChatMessageType.Attack:
                messageTextKey = messageTextKeyAttack;
                messageSprite = messageIconAttack;
                break;
            case ChatMessageType.Protect:
                messageTextKey = messageTextKeyProtect;
                messageSprite = messageIconProtect;
                break;
            case ChatMessageType.Help:
                messageTextKey = messageTextKeyHelp;
                messageSprite = messageIconHelp;
                break;
            case ChatMessageType.Fallback:
                messageTextKey = messageTextKeyFallback;
                messageSprite = messageIconFallback;
                break;
            case ChatMessageType.EmoticonHappy:
                // Emoticons carry only an icon, so the null key clears the text below.
                messageTextKey = null;
                messageSprite = messageIconEmoticonHappy;
                break;
            case ChatMessageType.EmoticonSmile:
                messageTextKey = null;
                messageSprite = messageIconEmoticonSmile;
                break;
            case ChatMessageType.EmoticonSad:
                messageTextKey = null;
                messageSprite = messageIconEmoticonSad;
                break;
            case ChatMessageType.EmoticonAngry:
                messageTextKey = null;
                messageSprite = messageIconEmoticonAngry;
                break;
            default:
                messageTextKey = null;
                messageSprite = null;
                break;
        }

        // A null key skips translation and empties the text field.
        messageText.text = messageTextKey == null ? null : LocalisationManager.Translate(messageTextKey);
        messageImage.sprite = messageSprite;
        StartCoroutine(ChatMessageLifetime());
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so Time.timeScale does not stretch it. With lifeTime 3 and
    /// effectTime 0.5, the message holds for 2.5 s and then fades for 0.5 s.
    /// </summary>
    IEnumerator ChatMessageLifetime()
    {
        showEndTime = Time.realtimeSinceStartup + lifeTime - effectTime;
        while (Time.realtimeSinceStartup <= showEndTime)
        { 
            yield return null;
        }

        showEndTime = Time.realtimeSinceStartup + effectTime;
        while (Time.realtimeSinceStartup <= showEndTime)
        {
            // Alpha falls linearly from 1 to 0; for example, 0.25 s before the end it is 0.25 /
            // 0.5 = 0.5.
            canvasGroup.alpha = (showEndTime - Time.realtimeSinceStartup) / effectTime;
            yield return null;
        }

        gameObject.Recycle();
    }
}
