/*
 * Keeps the FragLimit preference within 1 to 50 and mirrors it in this object's InputField,
 * clamping the stored value on enable and the user's entry on submit.
 */
using UnityEngine;
using UnityEngine.UI;

public class FragCountHandler : MonoBehaviour
{
    public Text fragCountText;

    private InputField inputField;
    private int fragCount;
    private int defaultFragCount = 1;

    private void OnEnable()
    {
        inputField = GetComponent<InputField>();
        // PlayerPrefs.GetInt gives 0 for a missing key, so on a first run the value is raised to 1
        // and written back.
        fragCount = PlayerPrefs.GetInt("FragLimit");

        if (fragCount < defaultFragCount)
        {
            fragCount = defaultFragCount;
            PlayerPrefs.SetInt("FragLimit", fragCount);
        }

        if (fragCount > 50)
        {
            fragCount = 50;
            PlayerPrefs.SetInt("FragLimit", fragCount);
        }

        inputField.text = PlayerPrefs.GetInt("FragLimit").ToString();
    }

    public void SetFragsCount()
    {
        // Reads the separate Text reference, not inputField.text. For example, "75" becomes 50,
        // "0" becomes 1, and non-numeric text falls back to 1.
        if (int.TryParse(fragCountText.text, out fragCount))
        {
            if (fragCount < defaultFragCount)
            {
                fragCount = defaultFragCount;
            }
            if (fragCount > 50)
            {
                fragCount = 50;
            }
        }
        else
        {
            fragCount = defaultFragCount;
        }

        print("save text " + fragCount);
        inputField.text = fragCount.ToString();
        PlayerPrefs.SetInt("FragLimit", fragCount);
        PlayerPrefs.Save();
    }
}
