/*
 * Enables the label that matches a mode string. Both assault names share one label, unknown
 * strings show the PVE label, and no label is ever disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModePanelHelper : MonoBehaviour
{
	public Text pvpText;
	public Text pveText;
	public Text assaultText;

	public void ChangeMode(string mode)
	{
		switch (mode)
		{
			case "Assault":
				assaultText.enabled = true;
				break;
			case "singleAssault":
				assaultText.enabled = true;
				break;
			case "PVP":
				pvpText.enabled = true;
				break;
			case "PVE":
				pveText.enabled = true;
				break;
			default:
				pveText.enabled = true;
				break;
		}
	}
}
