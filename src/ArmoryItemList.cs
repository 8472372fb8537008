using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One armory category's list: its item buttons, which of them is selected, and the info panel
/// with the selected item's stats and the bonuses of its mods.
/// </summary>
public class ArmoryItemList : MonoBehaviour
{
	public ArmoryManager.ItemType itemType;

	public Text itemNameText;
	public Text itemDescriptionText;
	public ItemInfoPanel damagePanel;
	public ItemInfoPanel fireRatePanel;
	public ItemInfoPanel recoilPanel;
	public ItemInfoPanel distancePanel;
	public ItemInfoPanel heatPanel;
	public ItemInfoPanel weightPanel;
	public ItemInfoPanel armorPanel;
	public ItemInfoPanel speedPanel;

	private ArmoryManager armoryManager;
	private ArmoryItemButton[] itemButtons;
	private ArmoryItemButton activeItemButton;

	private void FindComponents()
	{
		if (itemButtons == null)
		{
			itemButtons = GetComponentsInChildren<ArmoryItemButton>(true);
			armoryManager = ObjectFinder.GetArmorymanager();
		}
	}

	public void RefreshButtons()
	{
		FindComponents();
		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].Refresh();
		}
	}

	/// <summary>
	/// Marks the button of that item id; with no such button none is active.
	/// </summary>
	public void VisualiseButtonSelection(int id)
	{
		FindComponents();
		activeItemButton = null;
		for (int i = 0; i < itemButtons.Length; i++)
		{
			bool selected = itemButtons[i].itemId == id;
			itemButtons[i].SetSelected(selected);
			if (selected)
			{
				activeItemButton = itemButtons[i];
			}
		}
	}

	public ArmoryItemButton GetActiveArmItemButton()
	{
		return activeItemButton;
	}

	/// <summary>
	/// With reload the bonuses come from the saved mods; without, from the mods being previewed.
	/// </summary>
	public void UpdateInfoPanel(int id, bool reload)
	{
		FindComponents();
		ItemUnlocksData.ItemType unlockItemType = armoryManager.UnlockItemType;
		ItemStatsModel stats = ItemsStatsContainer.GetItemStats(unlockItemType, id);
		ModStatsModel bonus = ItemsStatsContainer.GetTotalModsStats(unlockItemType, id, reload);

		if (itemNameText != null)
		{
			itemNameText.text = LocalisationManager.Translate(stats.name);
		}
		if (itemDescriptionText != null)
		{
			itemDescriptionText.text = LocalisationManager.Translate(stats.description);
		}
		InitializePanel(damagePanel, stats.damage, bonus.damageBonus);
		InitializePanel(fireRatePanel, stats.fireRate, bonus.fireRateBonus);
		if (recoilPanel != null)
		{
			recoilPanel.Initialize(stats.recoil, bonus.recoilBonus);
		}
		InitializePanel(distancePanel, stats.distance, bonus.distanceBonus);
		InitializePanel(heatPanel, stats.heat, bonus.overheatBonus);
		InitializePanel(weightPanel, stats.weight, bonus.weightBonus);
		InitializePanel(armorPanel, stats.armor, bonus.armorBonus);
		InitializePanel(speedPanel, stats.speed, bonus.speedBonus);
	}

	private void InitializePanel(ItemInfoPanel panel, float value, float bonus)
	{
		if (panel != null)
		{
			panel.Initialize(value, bonus);
		}
	}

	/// <summary>
	/// Clears the selection when the list is shown again after the mod screen; the armory then
	/// selects the item anew.
	/// </summary>
	public void CloseList()
	{
		VisualiseButtonSelection(-1);
	}
}
