/*
 * Writes the application version, prefixed with "v.", into the Text on this object at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class VersionVisualizer : MonoBehaviour
{
	private Text versionText;

	void Start ()
    {
        versionText = GetComponent<Text>();

        if (versionText != null)
        {
            versionText.text = "v." + Application.version;
        }
	}
}
