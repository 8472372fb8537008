using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An item's button in an armory list: shows the item's image, its price while locked, and whether
/// it is equipped; pressing it selects the item.
/// </summary>
public class ArmoryItemButton : MonoBehaviour
{
	public int itemId;
	public Image itemImage;
	public Text priceText;
	public GameObject lockedMark;
	public GameObject equippedMark;
	public GameObject selectedMark;

	private ArmoryManager armoryManager;
	private ArmoryItemList itemList;

	private void Awake()
	{
		Refresh();
	}

	private void FindComponents()
	{
		if (itemList == null)
		{
			itemList = GetComponentInParent<ArmoryItemList>();
			armoryManager = ObjectFinder.GetArmorymanager();
		}
	}

	/// <summary>
	/// A button whose item is not in the shop (unlock status 0) is hidden.
	/// </summary>
	public void Refresh()
	{
		FindComponents();
		gameObject.SetActive(UnlockStatus() > 0);
		bool unlocked = GetUnlockedStatus();
		ItemStatsModel stats = ItemsStatsContainer.GetItemStats(itemList.itemType, itemId);
		if (itemImage != null)
		{
			itemImage.sprite = stats.icon != null ? stats.icon : stats.image;
		}
		if (priceText != null)
		{
			priceText.text = unlocked ? string.Empty : stats.price.ToString();
		}
		if (lockedMark != null)
		{
			lockedMark.SetActive(!unlocked);
		}
		if (equippedMark != null)
		{
			equippedMark.SetActive(unlocked && armoryManager.CheckIsEquiped(itemList.itemType, itemId));
		}
	}

	private int UnlockStatus()
	{
		switch (itemList.itemType)
		{
			case ArmoryManager.ItemType.PlayerModel:
				return ItemUnlocksData.GetCharacterData(itemId).unl;
			case ArmoryManager.ItemType.SuppotDrone:
				return ItemUnlocksData.GetDroneData(itemId).unl;
			case ArmoryManager.ItemType.Vehicle:
				return ItemUnlocksData.GetVehicleData(itemId).unl;
			case ArmoryManager.ItemType.SpecialAbility:
				return ItemUnlocksData.GetAbilityData(itemId).unl;
			case ArmoryManager.ItemType.Grenade:
				return ItemUnlocksData.GetGrenadeData(itemId).unl;
			default:
				return ItemUnlocksData.GetWeaponData(itemId).unl;
		}
	}

	public bool GetUnlockedStatus()
	{
		FindComponents();
		return armoryManager.CheckIsUnlocked(itemList.itemType, itemId);
	}

	public void SetSelected(bool selected)
	{
		if (selectedMark != null)
		{
			selectedMark.SetActive(selected);
		}
	}

	/// <summary>
	/// The button's click.
	/// </summary>
	public void Select()
	{
		FindComponents();
		armoryManager.SelectItem(itemList.itemType, itemId);
	}
}
