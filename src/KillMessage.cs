/*
 * Shows one kill-feed entry. Initialize fills in the killer and victim names and colours them by
 * the killer's side. A coroutine then keeps the entry fully visible, fades it out and destroys the
 * object. Timing uses real time, so the entry expires even while Time.timeScale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class KillMessage : MonoBehaviour
{
    public enum KillMessageType
    {
        Regular,
        MyFrag,
        MeFragged
    }

    public GameObject messageTextGo;
    public Text killerText;
    public Text killedText;
    public Color neutralColor;
    public Color enemyColor;
    public Color allyColor;
    public float lifeTime = 3.0f;
    /// <summary>
    /// Length of the closing fade; the part of lifeTime before it is shown at full opacity.
    /// </summary>
    private float effectTime = 0.5f;
    private float showEndTime;
    private CanvasGroup canvasGroup;

    // initialization
    private void Awake()
    {
        if (messageTextGo != null)
        {
            LocalisationManager.Initialise(messageTextGo);
        }
    }

    public void Initialize(string killerName, string killedName, NetworkMsgVisualizer.SenderType killerNameType)
    {
        if (killerText != null)
        {
            killerText.text = killerName;
            
            if (killerNameType == NetworkMsgVisualizer.SenderType.Neutral)
            {
                killerText.color = neutralColor;
            }
            else if (killerNameType == NetworkMsgVisualizer.SenderType.Enemy)
            {
                killerText.color = enemyColor;
            }
            else if (killerNameType == NetworkMsgVisualizer.SenderType.Ally)
            {
                killerText.color = allyColor;
            }
        }

        if (killedText != null)
        {
            killedText.text = killedName;

            // The victim is coloured from the opposite side: an enemy killer's victim gets
            // allyColor, and an ally killer's victim gets enemyColor. For any other sender type,
            // the text keeps its previous colour.
            if (killerNameType == NetworkMsgVisualizer.SenderType.Neutral)
            {
                killedText.color = neutralColor;
            }
            else if (killerNameType == NetworkMsgVisualizer.SenderType.Enemy)
            {
                killedText.color = allyColor;
            }
            else if (killerNameType == NetworkMsgVisualizer.SenderType.Ally)
            {
                killedText.color = enemyColor;
            }
        }

        StartCoroutine(KillMessageLifeTime());

        canvasGroup = GetComponent<CanvasGroup>();
    }

    // show bonus message fading after some time
    private IEnumerator KillMessageLifeTime()
    {
        // With lifeTime 3 and effectTime 0.5, the message stays opaque for 2.5 seconds. Alpha then
        // drops linearly from 1 to 0 over 0.5 seconds, reading 0.5 a quarter second into the fade.
        showEndTime = Time.realtimeSinceStartup + lifeTime - effectTime;

        while (Time.realtimeSinceStartup <= showEndTime)
            yield return null;

        showEndTime = Time.realtimeSinceStartup + effectTime;

        while (Time.realtimeSinceStartup <= showEndTime)
        {
            canvasGroup.alpha = (showEndTime - Time.realtimeSinceStartup) / effectTime;
            yield return null;
        }

        Destroy(gameObject);
        yield break;
    }

    /// <summary>
    /// A disabled message stops fading; shown again, it runs its lifetime anew.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        // canvasGroup is set only by Initialize, so re-enabling restarts the lifetime only for a
        // message that has already been initialised.
        if (canvasGroup != null)
        {
            StartCoroutine(KillMessageLifeTime());
        }
    }
}
