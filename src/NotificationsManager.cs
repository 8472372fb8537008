/*
 * Routes notification requests to prefabs. A static entry point reaches a scene instance that is
 * found lazily. The type then picks a prefab and a parent panel, and the spawned copy is placed
 * under that panel and told to show the optional value. Every type goes to the rows panel except
 * NewLevel, which goes to the screen panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationsManager : MonoBehaviour {

    private static NotificationsManager _instance;

    /// <summary>
    /// Order matters: the int overload casts directly, so each value's position is its number, from
    /// Wave at 0 to BaseIsUnderAttack at 10.
    /// </summary>
    public enum NotificationType
    {
        Wave,
        WaveBoss,
        MinusCrystal,
        PlusCrystal,
        MissionComplete,
        DataSaved,
        GPError,
        Red,
        Blue,
        NewLevel,
        BaseIsUnderAttack,
    };

    public RectTransform notificationsRowsPanel;
    public RectTransform notificationsScreenPanel;

    public GameObject wavePanel;
    public GameObject waveBossPanel;

    public GameObject minusCrystal;
    public GameObject plusCrystal;

    public GameObject missionComplete;
    public GameObject dataSaved;
    public GameObject GPError;

    public GameObject redPanel;
    public GameObject bluePanel;

    public GameObject newLevelPanel;

    public GameObject baseUnderAttackPanel;

    private GameObject panel;
    private Transform panelTransform;
    private NotificationPanel panelScript;

    private RectTransform parenPanel;
    private NotificationPanel np;
    private Coroutine showNotification;



    /// <summary>
    /// Casts the int to NotificationType and passes no value string.
    /// </summary>
    public void ShowNotificationInstance(int type)
    {
        ShowNotificationInstance((NotificationType)type);
    }

    public void ShowNotificationInstance(NotificationType type, string value = null)
    {
        // Reset on each call so that an earlier NewLevel request does not leave later rows on the
        // screen panel.
        parenPanel = notificationsRowsPanel;

        switch (type)
        {
            case NotificationType.Wave:
                panel = wavePanel;
                break;

            case NotificationType.WaveBoss:
                panel = waveBossPanel;
                break;

            case NotificationType.MinusCrystal:
                panel = minusCrystal;
                break;

            case NotificationType.PlusCrystal:
                panel = plusCrystal;
                break;

            case NotificationType.MissionComplete:
                panel = missionComplete;
                break;

            case NotificationType.DataSaved:
                panel = dataSaved;
                break;

            case NotificationType.GPError:
                panel = GPError;
                break;

            case NotificationType.Red:
                panel = redPanel;
                break;

            case NotificationType.Blue:
                panel = bluePanel;
                break;

            case NotificationType.NewLevel:
                panel = newLevelPanel;
                parenPanel = notificationsScreenPanel;
                break;

            case NotificationType.BaseIsUnderAttack:
                panel = baseUnderAttackPanel;
                break;
        }

        SpawnNotofocationPanel(panel, value);
    }

    private void SpawnNotofocationPanel(GameObject _panelPrefab, string _value)
    {

            // panel is reused to hold the spawned copy, replacing the prefab reference chosen by
            // the switch.
            panel = Instantiate(_panelPrefab);

            panelTransform = panel.GetComponent<Transform>();
            panelScript = panel.GetComponent<NotificationPanel>();
            // Passing false for worldPositionStays keeps the prefab's local layout under the new
            // parent instead of preserving its world position.
            panelTransform.SetParent(parenPanel, false);

            // Called after parenting, so the panel reads its RectTransform size within the parent.
            panelScript.ShowNotification(_value);
        
    }

    public static void ShowNotification(NotificationsManager.NotificationType type, string value = null)
    {
        instance.ShowNotificationInstance(type, value);
    }

    /// <summary>
    /// Found with FindObjectOfType on first access and then cached; FindComponents runs only at
    /// that first lookup.
    /// </summary>
    public static NotificationsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (NotificationsManager)FindObjectOfType(typeof(NotificationsManager));

                _instance.FindComponents();
            }
            return _instance;
        }
    }

    public void FindComponents()
    {

    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }


}
