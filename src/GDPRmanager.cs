/*
 * Stores the player's consent choice as an int in PlayerPrefs under a fixed key and shows the
 * consent screens. On start it opens the main dialog only when the stored value is unknown or
 * absent. Accepting or declining closes the dialog, saves the new status and calls the matching
 * enable or disable hook for personal data collection. The static API forwards to the instance set
 * in Awake; without one it returns unknown or does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class GDPRmanager : MonoBehaviour {

    public static string GDPRConsentKey = "GDPRConsentKey";

    public enum ConsentStatus {
        unknown,
        declined,
        accepted
    }

    public static GDPRmanager instance {
        get;
        private set;
    }

    public UISingleScreenBase GDPRconsentMain;
    public UISingleScreenBase GDPRconsentYes;

    public ConsentStatus consentStatus;

    //*********************
    void Awake() {
        // The last instance to run Awake is the one the static API uses.
        instance = this;
    }

    // A player with no stored choice is asked once the menu starts.
    void Start() {
        ShowGDPRconsentDialogInstance();
    }

    //================================================
    //************************
    public void ShowGDPRconsentDialogInstance() {

        // A missing key reads as unknown, so a first launch and a stored unknown both open the
        // dialog.
        if(PlayerPrefs.GetInt(GDPRConsentKey, (int)ConsentStatus.unknown) == (int)ConsentStatus.unknown) {
            GDPRconsentMain.ActivateScreen();
            GDPRconsentMain.Localize();
        }
    }

    /// <summary>
    /// Opens the dialog whatever choice is stored, so a player can change an earlier answer.
    /// </summary>
    public void ShowGDPRconsentForced() {
        GDPRconsentMain.ActivateScreen();
        GDPRconsentMain.Localize();
    }


    //**********************
    public void GDPRaccepted() {
        GDPRconsentMain.DeactivateScreen();
        // Only acceptance shows a confirmation screen.
        GDPRconsentYes.ActivateScreen();
        GDPRconsentYes.Localize();

        SetConcentStatusInstance(ConsentStatus.accepted);
    }

    public void GDPRdeclined() {
        GDPRconsentMain.DeactivateScreen();

        SetConcentStatusInstance(ConsentStatus.declined);
    }


    //**********************
    void SetConcentStatusInstance(ConsentStatus _concentStatus) {
        Debug.Log("Set Appodeal consent status: " + _concentStatus);

        // Compared with the stored value, not the field, so choosing the same status again neither
        // rewrites the key nor calls the hooks a second time.
        consentStatus = (ConsentStatus)PlayerPrefs.GetInt(GDPRConsentKey, (int)ConsentStatus.unknown);
        if (consentStatus == _concentStatus)
            return;

        consentStatus = _concentStatus;

        // Each case stores the enum's int value; unknown is treated like declined for data
        // collection.
        switch(_concentStatus) {
            case ConsentStatus.unknown:
                PlayerPrefs.SetInt(GDPRConsentKey, (int)ConsentStatus.unknown);

        DisablePersonalDataCollection();

        break;
            case ConsentStatus.declined:
                PlayerPrefs.SetInt(GDPRConsentKey, (int)ConsentStatus.declined);

                DisablePersonalDataCollection();
        break;
            case ConsentStatus.accepted:
                PlayerPrefs.SetInt(GDPRConsentKey, (int)ConsentStatus.accepted);

               EnablePersonalDataCollection();
        break;

            default:
        break;
        }
        
        // PlayerPrefs.Save writes the change to disk at once instead of waiting for the
        // application to quit.
        PlayerPrefs.Save();
    }



    //*************************
    ConsentStatus GetAdConcentStatusInstance() {
        consentStatus = (ConsentStatus)PlayerPrefs.GetInt(GDPRConsentKey, (int)ConsentStatus.unknown);

        return consentStatus;
    }



    //==================================================
    public void ShowPrivacyPolicy() {
        Application.OpenURL("https://privacy.example/privacy-policy");
    }


    //****************************
    void EnablePersonalDataCollection() {
    }


    //*****************************
    void DisablePersonalDataCollection() {
    }






    //******************NEW API**************
    public static ConsentStatus GetAdConcentStatus() {
        // Returns unknown when no instance exists yet, even if a choice is stored.
        if (instance != null)
            return instance.GetAdConcentStatusInstance();

        return ConsentStatus.unknown;
    }


    public static void SetAdConcentStatus(ConsentStatus _concentStatus) {
        if (instance != null) {
            instance.SetConcentStatusInstance(_concentStatus);
        }
    }

    public static void ShowGDPRConcentDialog() {
        if (instance != null) {
            instance.ShowGDPRconsentForced();
        }

    }



    

    //-----------------------
}
