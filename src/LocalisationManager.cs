/*
 * Fills UI Text components with localized strings through the SmartLocalization LanguageManager. A
 * lazily created singleton does the work: it first looks for an existing instance, otherwise
 * instantiates the "LocalisationManager" prefab from Resources and keeps it across scene loads.
 * Every call first switches the language to the system language, then uses each tagged object's
 * name as the lookup key. The static Initialise and Translate methods are the entry points.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;

public class LocalisationManager : MonoBehaviour
{
    #region Variables
    private static LocalisationManager _instance;

    private GameObject translatableText;
    private GameObject[] translatableTexts;
    private Text[] allTexts;
    private string correntKey;
    private string currentLang = string.Empty;

    public static LocalisationManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (LocalisationManager)FindObjectOfType(typeof(LocalisationManager));
                if (_instance == null)
                {
                    GameObject singleton = Instantiate(Resources.Load<GameObject>("LocalisationManager"));
                    _instance = singleton.GetComponent<LocalisationManager>();
                    singleton.name = "(singleton) " + typeof(LocalisationManager).ToString();
                    DontDestroyOnLoad(singleton);
                }
            }
            return _instance;
        }
    }
    #endregion
    #region Methods
    private void Translate()
    {
        currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
        LanguageManager.Instance.ChangeLanguage(currentLang);
        // FindGameObjectsWithTag returns only active objects, so inactive tagged texts are skipped
        // here; the parent overload passes true to include inactive children.
        translatableTexts = GameObject.FindGameObjectsWithTag("TranslatableText");
        foreach (GameObject textObject in translatableTexts)
        {
            try
            {
                correntKey = LanguageManager.Instance.GetTextValue(textObject.name);
                // A key with no value leaves the text unchanged, and the empty catch lets a
                // failing object, such as a tagged object with no Text component, be skipped
                // without stopping the loop.
                if (correntKey != null)
                {
                    textObject.GetComponent<Text>().text = correntKey;
                }
            }
            catch
            {
            }
        }
    }
    private void Translate(GameObject parent)
    {
        currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
        LanguageManager.Instance.ChangeLanguage(currentLang);
        allTexts = parent.GetComponentsInChildren<Text>(true);
        foreach (Text text in allTexts)
        {
            if (text.CompareTag("TranslatableText"))
            {
                try
                {
                    correntKey = LanguageManager.Instance.GetTextValue(text.name);
                    if (correntKey != null)
                    {
                        text.text = correntKey;
                    }
                }
                catch
                {
                }
            }
        }
    }
    private string TranslateWord(string key)
    {
        currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();
        LanguageManager.Instance.ChangeLanguage(currentLang);
        correntKey = LanguageManager.Instance.GetTextValue(key);
        if (correntKey != null)
        {
            return correntKey;
        }
        // A missing key yields an empty string, never null.
        return string.Empty;
    }

    public static void Initialise()
    {
        Instance.Translate();
    }
    public static void Initialise(GameObject parent)
    {
        Instance.Translate(parent);
    }
    public static string Translate(string key)
    {
        return Instance.TranslateWord(key);
    }
    #endregion
}
