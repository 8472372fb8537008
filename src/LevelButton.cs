using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A mission's button on the map. It is available when its mission is available on start or the
/// mission it follows has a saved rating above 0, and then selects its mission when pressed.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public MissionData missionData;
	public RectTransform mapCoordsTransform;
	public GameObject selectedMark;
	public GameObject lockedMark;

	public MissionsManager missionsManager;
	public int buttonIndex;
	public bool available;

	/// <summary>
	/// Runs from MissionsManager.Awake, possibly before this button's own Awake.
	/// </summary>
	public void UpdateButton()
	{
		MissionData previousMission = missionData.availableAfterMission;
		available = missionData.availableOnStart || (previousMission != null && PlayerPrefs.GetInt(previousMission.GetPlayerPrefsKey(), 0) > 0);

		Button button = GetComponent<Button>();
		if (button != null)
		{
			button.interactable = available;
		}
		if (lockedMark != null)
		{
			lockedMark.SetActive(!available);
		}
	}

	/// <summary>
	/// The button's click.
	/// </summary>
	public void SelectMission()
	{
		if (available)
		{
			missionsManager.SelectMission(buttonIndex);
		}
	}

	public void SetActive(bool active)
	{
		if (selectedMark != null)
		{
			selectedMark.SetActive(active);
		}
	}
}
