/*
 * Category tab on the armory: a click switches ArmoryManager to this itemType and plays a click
 * sound, and the manager sets its image to that category's equipped item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArmoryTypeButton : MonoBehaviour
{
	public ArmoryManager.ItemType itemType;
	public Image bgImage;

	private ArmoryManager armoryManager;
	private UIManager uiManager;

	private void Awake()
	{
		armoryManager = ObjectFinder.GetArmorymanager();
		uiManager = ObjectFinder.GetUIManager();
	}

	public void ChangeMode()
	{
		armoryManager.ChangeMode(itemType);
		uiManager.clickPlay();
	}

	public void SetImage(Sprite sprite)
	{
		// A button without a background image ignores sprite updates.
		if (bgImage != null)
		{
			bgImage.sprite = sprite;
		}
	}
}
