/*
 * Drives the armory menu. It switches between category lists, selects, buys and equips items, and
 * keeps the equipped id of each category in fields that are mirrored to PlayerPrefs. ChangeMode is
 * the hub: it activates the matching ArmoryItemList, moves the camera and sets unlockItemType,
 * then calls SelectItem. SelectItem reads price and level from ItemsStatsContainer and picks the
 * Buy, LevelReq or Customize button. Every visual change goes out to each ArmoryItemVisualiser
 * found under demotransform, and Awake's FindComponents must fill the lists and load the ids
 * before Start and OnEnable read them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ArmoryManager : MonoBehaviour
{
	/// <summary>
	/// UI categories. Armory is the main overview and ItemMod is the mod screen for the active
	/// item; neither has an equipped id of its own, so id lookups for them fall back to the primary
	/// weapon.
	/// </summary>
	public enum ItemType 
	{ 
		Primary, 		Secondary, 		Special, 		PlayerModel, 		SuppotDrone, 		Vehicle, 		SpecialAbility, 		Grenade, 		ItemMod,
		Armory
	};

	/// <summary>
	/// Selects which action button SetButtonMode shows; None hides all three.
	/// </summary>
	public enum ArmoryButtonMode 
	{
		None,
		Buy,
		Customize,
		LevelReq
	}

	public delegate void SelectWeaponEvent(int weaponId);

	public GameObject demotransform;

	public RectTransform btnCustomize;
	public RectTransform btnBuy;
	public RectTransform btnLevelReq;

	public Text itemPriceText;
	public Text itemLevelReqText;

	[SerializeField]
	private ItemType activeItemType;
	/// <summary>
	/// Starting at Armory marks that the menu has not yet been left in a category, and OnEnable
	/// uses this to choose its first view.
	/// </summary>
	private ItemType lastActivatedItemType = ItemType.Armory;
	/// <summary>
	/// Holds the category that was active before the last ChangeMode that actually changed
	/// category; ChangeMode reads it to detect a return from the ItemMod screen.
	/// </summary>
	private ItemType previousActivatedItemType = ItemType.Armory;
	/// <summary>
	/// Data category used for unlock and stats lookups, set by ChangeMode from the UI category;
	/// Armory and ItemMod leave the previous value in place.
	/// </summary>
	private ItemUnlocksData.ItemType unlockItemType;
	[SerializeField]
	private ArmoryItemList activeArmoryItemList;

	private List<ArmoryTypeButton> armoryTypeButtons = new List<ArmoryTypeButton>();
	private List<ArmoryItemList> armoryItemLists = new List<ArmoryItemList>();
	private List<ArmoryItemVisualiser> armoryItemVisualisers = new List<ArmoryItemVisualiser>();

	[SerializeField]
	private int activeItemId;
	/// <summary>
	/// Copied from activeItemId in OnDisable so OnEnable can reselect the same item.
	/// </summary>
	private int lastActivatedItemId;

	[SerializeField]
	private int activeItemPrice;
	[SerializeField]
	private int activeItemLevReq;
	[SerializeField]
	private bool activeItemUnlocked;

	/// <summary>
	/// The action buttons are shown and hidden by moving their anchored position between these two
	/// points rather than by deactivating them.
	/// </summary>
	private Vector2 btnActivePos = new Vector2(0, 0);
	private Vector2 btnHidePos = new Vector2(0, -500);

	private ArmoryItemButton activeArmoryItemButton;
	private ItemStatsModel itemStatsModel;

	public static event SelectWeaponEvent OnSelectWeaponEvent;

	/// <summary>
	/// PlayerPrefs keys holding the equipped id per category; FindComponents reads them and
	/// SetActItemIdByType writes them.
	/// </summary>
	public static string primaryWeaponPrefsKey = "ActivePrimaryWeaponId";
	public static string secondaryWeaponPrefsKey = "ActiveSecondaryWeaponId";
	public static string specialWeaponPrefsKey = "ActiveSpecialWeaponId";

	public static string supportPrefsKey = "ActiveSupportId";
	public static string characterPrefsKey = "ActiveCharacterId";
	public static string vehiclePrefsKey = "ActiveVehicleId";
	public static string specialAbilityPrefsKey = "ActiveAbilityId";
	public static string grenadePrefsKey = "ActiveGrenadeId";

	public ItemType ActiveItemType
	{
		get { return activeItemType; }
	}

	public ItemUnlocksData.ItemType UnlockItemType
	{
		get { return unlockItemType; }
	}

	public int ActiveItemId
	{
		get { return activeItemId; }
	}

	public int ActiveItemPrice
	{
		get { return activeItemPrice; }
	}

	[SerializeField]
	private string appId;

	/// <summary>
	/// Equipped ids per category, loaded in FindComponents; the zero here is only the value before
	/// loading.
	/// </summary>
	private int activePrimaryWeaponId = 0;
	private int activeSecondaryWeaponId = 0;
	private int activeSpecialWeaponId = 0;

	private int activePlayerModelId = 0;
	private int activeSupportDroneId = 0;
	private int activeVehicleId = 0;
	private int activeSpecialAbilityId = 0;
	private int activeGrenadeId = 0;

	public bool initialized = false;

	private void Awake()
	{
		FindComponents();
	}

	private void Start()
	{
		VisualizeItemsOnStart();
	}

	/// <summary>
	/// Shows the saved drone, character and primary weapon once on start, then applies the saved
	/// weapon mods to them.
	/// </summary>
	private void VisualizeItemsOnStart()
	{
        VisualizeItem(ItemType.SuppotDrone, activeSupportDroneId);
        VisualizeItem(ItemType.PlayerModel, activePlayerModelId);
        VisualizeItem(ItemType.Primary, activePrimaryWeaponId);

		LoadSavedWeaponMods();
    }

	private void OnEnable()
	{
		// On first opening, Primary is treated as the active category. ChangeMode(Armory) then
		// sees a change of type, records Primary as previous and shows the equipped primary
		// weapon.
		if (lastActivatedItemType == ItemType.Armory)
		{
			activeItemType = ItemType.Primary;
			activeItemId = activePrimaryWeaponId;
			ChangeMode(ItemType.Armory);
		}
		else
		{
			ChangeMode(lastActivatedItemType);
			// An id of 0 is not reselected, because ChangeMode has already selected the equipped
			// item of that category.
			if (lastActivatedItemId > 0)
				SelectItem(lastActivatedItemType, lastActivatedItemId);
		}

        for (int i = 0; i < armoryItemVisualisers.Count; i++)
        {
            armoryItemVisualisers[i].gameObject.SetActive(true);
        }
	}

	/// <summary>
	/// From the mod screen this returns to the category of the item being modified, since
	/// ChangeMode leaves activeItemType unchanged for ItemMod; from anywhere else it returns to the
	/// overview.
	/// </summary>
	public void CloseShop()
	{
		if (lastActivatedItemType == ItemType.ItemMod)
		{
			ChangeMode(activeItemType);
		}
		else
		{
			ChangeMode(ItemType.Armory);
		}
	}

	/// <summary>
	/// An owned item is saved as equipped and the view goes back to the overview. An item that is
	/// not owned is bought if the currency covers the price; otherwise the crystal screen opens.
	/// </summary>
	public void EquipItem()
	{
		if (activeItemUnlocked)
		{
			SetActItemIdByType(activeItemType, activeItemId);
			ChangeMode(ItemType.Armory);
			ChangeAutopilotEquipment(activeItemType, activeItemId);
		}
		else
		{
			// Buying equips the item at once, records the unlock and charges the price; a price of
			// 300 is passed as -300. The view stays on the item and switches to Customize.
			if (CurrencyExpManager.GetCurrencyCount() >= activeItemPrice)
			{
				SetActItemIdByType(activeItemType, activeItemId);
				SaveUnlock(activeItemType, activeItemId);
				CurrencyExpManager.ChangeCurrencyCount(-activeItemPrice);
				ChangeAutopilotEquipment(activeItemType, activeItemId);
				SetButtonMode(ArmoryButtonMode.Customize);
				activeArmoryItemList.RefreshButtons();
				// Re-read from the button after RefreshButtons, so a second call takes the owned
				// branch.
				activeItemUnlocked = activeArmoryItemButton.GetUnlockedStatus();
			}
			else
			{
				ObjectFinder.GetMenuManager().ShowGetCrystalsScreen();
			}
		}
	}

	/// <summary>
	/// unlockItemType must already match the category, which ChangeMode sets, because stats are
	/// looked up with it. Selecting an owned item also equips and saves it. If no button is found,
	/// pricing and buttons are skipped, but the item is still shown.
	/// </summary>
	public void SelectItem(ItemType it, int id)
	{
		activeItemType = it;
		activeItemId = id;

		activeArmoryItemList.VisualiseButtonSelection(id);
		activeArmoryItemButton = activeArmoryItemList.GetActiveArmItemButton();
		if (activeArmoryItemButton != null)
		{
			activeItemUnlocked = activeArmoryItemButton.GetUnlockedStatus();

			itemStatsModel = ItemsStatsContainer.GetItemStats(unlockItemType, activeItemId);
			activeItemPrice = itemStatsModel.price;
			activeItemLevReq = itemStatsModel.levelRequirement;
			UpdateInfoPannel(true);
			
			if (!activeItemUnlocked)
			{
				// Worked example: if GetLevel returns 4 and the item needs 5, then 4 + 1 >= 5 and
				// Buy is shown; an item needing 6 shows LevelReq.
				if ((ExperienceVisualizer.GetLevel() + 1) >= itemStatsModel.levelRequirement)
				{
					SetButtonMode(ArmoryButtonMode.Buy);
				}
				else
				{
					SetButtonMode(ArmoryButtonMode.LevelReq);
				}
				UpdateBuyButton(activeItemPrice, activeItemLevReq);
			}
			else
			{
				SetActItemIdByType(activeItemType, activeItemId);
				ChangeAutopilotEquipment(activeItemType, activeItemId);
				activeArmoryItemList.RefreshButtons();
				SetButtonMode(ArmoryButtonMode.Customize);
			}

		}

		// Runs whether or not a button was found, so the model and its saved mods follow every
		// selection.
		VisualizeItem(activeItemType, activeItemId);
		LoadSavedWeaponMods();
		LoadSavedItemMods(activeItemType, activeItemId);
	}

	// Item visualisation
	private void VisualizeItem(ItemType it, int id)
	{
		for (int i = 0; i < armoryItemVisualisers.Count; i++)
		{
			armoryItemVisualisers[i].ActivateItem(it, id);
		}
	}

	/// <summary>
	/// Passes a mod change to every visualiser; without a demotransform the list is empty and
	/// nothing happens.
	/// </summary>
	public void ActivateWeaponMod(ItemUnlocksData.ModType modType, int modId)
	{
		for (int i = 0; i < armoryItemVisualisers.Count; i++)
		{
			armoryItemVisualisers[i].ChangeActiveWeaponMod(modType, modId);
		}
	}

	public void LoadSavedItemMods(ArmoryManager.ItemType it, int id)
	{
		for (int i = 0; i < armoryItemVisualisers.Count; i++)
		{
			armoryItemVisualisers[i].LoadSavedItemMods(it, id);
		}
	}

	public void LoadSavedWeaponMods()
	{
		for (int i = 0; i < armoryItemVisualisers.Count; i++)
		{
			armoryItemVisualisers[i].LoadSavedWeaponMods();
		}
	}

	/// <summary>
	/// Order matters here. The previous type is recorded before the camera and lists change, and
	/// unlockItemType is set before SelectItem reads stats with it. Lists are matched by itemType;
	/// if none matches, activeArmoryItemList keeps its old list.
	/// </summary>
	public void ChangeMode(ItemType itemType)
	{
		lastActivatedItemType = itemType;
		
		// Only a real change of category updates the previous type, so repeating the same mode
		// keeps the earlier one.
		if (activeItemType != itemType)
		{
			previousActivatedItemType = activeItemType;
		}

		SetCameraMode(previousActivatedItemType, itemType);

		for (int i = 0; i < armoryItemLists.Count; i++)
		{
			if (armoryItemLists[i].itemType == itemType)
			{
				armoryItemLists[i].gameObject.SetActive(true);
				activeArmoryItemList = armoryItemLists[i];
			}
			else
			{
				armoryItemLists[i].gameObject.SetActive(false);
			}
		}

		// Overview: hide the action buttons, put each category's equipped sprite on its type
		// button, and rebuild the drone, character and vehicle with their saved mods.
		if (itemType == ItemType.Armory)
		{
			HideButtons();
			for (int i = 0; i < armoryTypeButtons.Count; i++)
			{
				armoryTypeButtons[i].SetImage(GetActiveSpriteByType(armoryTypeButtons[i].itemType));
			}
			VisualizeItem(ItemType.SuppotDrone, activeSupportDroneId);
			LoadSavedItemMods(ItemType.SuppotDrone, activeSupportDroneId);
			VisualizeItem(ItemType.PlayerModel, activePlayerModelId);
			LoadSavedItemMods(ItemType.PlayerModel, activePlayerModelId);
			VisualizeItem(ItemType.Vehicle, activeVehicleId);
			LoadSavedItemMods(ItemType.Vehicle, activeVehicleId);
			// activeItemType is still the category just left at this point, so leaving a weapon
			// category puts that slot's equipped weapon back on the model.
			if (IsWeaponType(activeItemType))
			{
				VisualizeItem(activeItemType, GetActItemIdByType(activeItemType));
			}

			activeItemType = itemType;
		}
		else
		{
			if (itemType == ItemType.Primary || itemType == ItemType.Secondary || itemType == ItemType.Special)
			{
				unlockItemType = ItemUnlocksData.ItemType.Weapon;
			}
			else if (itemType == ItemType.PlayerModel)
			{
				unlockItemType = ItemUnlocksData.ItemType.Character;
			}
			else if (itemType == ItemType.SuppotDrone)
			{
				unlockItemType = ItemUnlocksData.ItemType.Drone;
			}
			else if (itemType == ItemType.Vehicle)
			{
				unlockItemType = ItemUnlocksData.ItemType.Vehicle;
			}
			else if (itemType == ItemType.SpecialAbility)
			{
				unlockItemType = ItemUnlocksData.ItemType.SpecialAbility;
			}
			else if (itemType == ItemType.Grenade)
			{
				unlockItemType = ItemUnlocksData.ItemType.Grenade;
			}

			// The mod screen keeps activeItemType as the item's category, so CloseShop and a later
			// return can find it.
			if (itemType == ItemType.ItemMod)
			{
				UpdateInfoPannel(true);
				HideButtons();
			}			
			else
			{
				activeItemType = itemType;
			}
			
			// Coming back from the mod screen reselects the item that was being modified instead
			// of the equipped one.
			if (previousActivatedItemType == ItemType.ItemMod)
			{
				activeArmoryItemList.CloseList();
				SelectItem(itemType, activeItemId);
			}

			// A normal category switch selects the equipped item of the new category.
			if (previousActivatedItemType != ItemType.ItemMod && itemType != ItemType.ItemMod)
			{
				SelectItem(itemType, GetActItemIdByType(itemType));
			}
		}
	}

	private void ChangeAutopilotEquipment(ItemType it, int id)
	{		
	}

	private void UpdateBuyButton(int _price, int levelReq)
	{
		itemPriceText.text = _price.ToString();
		itemLevelReqText.text = levelReq.ToString();
	}

	/// <summary>
	/// Hides all three buttons, then shows at most one. Abilities and grenades never show
	/// Customize, even when owned.
	/// </summary>
	private void SetButtonMode(ArmoryButtonMode mode)
	{
		btnCustomize.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
		btnBuy.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
		btnLevelReq.GetComponent<RectTransform>().anchoredPosition = btnHidePos;

		switch (mode)
		{
			case ArmoryButtonMode.Buy:
				btnBuy.GetComponent<RectTransform>().anchoredPosition = btnActivePos;
				break;
			case ArmoryButtonMode.Customize:
				btnCustomize.GetComponent<RectTransform>().anchoredPosition = btnActivePos;
				break;
			case ArmoryButtonMode.LevelReq:
				btnLevelReq.GetComponent<RectTransform>().anchoredPosition = btnActivePos;
				break;
			default:
				break;
		}

		if (activeItemType == ItemType.SpecialAbility || activeItemType == ItemType.Grenade)
		{
			btnCustomize.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
		}
	}

	public void UpdateInfoPannel(bool reload = false)
	{
		activeArmoryItemList.UpdateInfoPanel(activeItemId, reload);
	}

	private void HideButtons()
	{
		btnCustomize.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
		btnBuy.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
		btnLevelReq.GetComponent<RectTransform>().anchoredPosition = btnHidePos;
	}

	/// <summary>
	/// Returns the stats image of a category's equipped item, which ChangeMode puts on the type
	/// buttons on the overview; ItemMod, Armory and unlisted types give null.
	/// </summary>
	public Sprite GetActiveSpriteByType(ItemType it)
	{
		switch (it)
		{
			case ItemType.Primary:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, activePrimaryWeaponId).image;
			case ItemType.Secondary:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, activeSecondaryWeaponId).image;
			case ItemType.Special:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Weapon, activeSpecialWeaponId).image;
			case ItemType.PlayerModel:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Character, activePlayerModelId).image;
			case ItemType.SuppotDrone:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Drone, activeSupportDroneId).image;
			case ItemType.Vehicle:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Vehicle, activeVehicleId).image;
			case ItemType.SpecialAbility:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.SpecialAbility, activeSpecialAbilityId).image;
			case ItemType.Grenade:
				return ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Grenade, activeGrenadeId).image;
			case ItemType.ItemMod:
				return null;
			default:
				return null;
		}
	}

	/// <summary>
	/// Only the new type chooses the camera position. ItemMod falls to default and leaves the
	/// camera where it is, and abilities and grenades share the main overview position.
	/// </summary>
	private void SetCameraMode(ItemType itemTypePrev, ItemType itemType)
	{
		switch (itemType)
		{
			case ItemType.Primary:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryWeapon);
				break;
			case ItemType.Secondary:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryWeapon);
				break;
			case ItemType.Special:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryWeapon);
				break;
			case ItemType.PlayerModel:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryPlayer);
				break;
			case ItemType.SuppotDrone:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmorySupport);
				break;
			case ItemType.Vehicle:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryVehicle);
				break;
			case ItemType.Armory:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryMain);
				break;
			case ItemType.SpecialAbility:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryMain);
				break;
			case ItemType.Grenade:
				GameCamera.SetPosition(CameraStaticPosition.CameraPosType.DefaultArmoryMain);
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Armory, ItemMod and any other type fall back to the primary weapon id.
	/// </summary>
	private int GetActItemIdByType(ItemType it)
	{
		switch (it)
		{
			case ItemType.Primary:
				return activePrimaryWeaponId;
			case ItemType.Secondary:
				return activeSecondaryWeaponId;
			case ItemType.Special:
				return activeSpecialWeaponId;
			case ItemType.SuppotDrone:
				return activeSupportDroneId;
			case ItemType.PlayerModel:
				return activePlayerModelId;
			case ItemType.Vehicle:
				return activeVehicleId;
			case ItemType.SpecialAbility:
				return activeSpecialAbilityId;
			case ItemType.Grenade:
				return activeGrenadeId;
			default:
				return activePrimaryWeaponId;
		}
	}

	private bool IsWeaponType(ItemType it)
	{
		if (it == ItemType.Primary || it == ItemType.Secondary || it == ItemType.Special)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Writes the field and its PlayerPrefs key, and weapon slots also rewrite the combined weapon
	/// save. PlayerPrefs.Save runs even for a type with no slot.
	/// </summary>
	private void SetActItemIdByType(ItemType it, int id)
	{
		switch (it)
		{
			case ItemType.Primary:
				activePrimaryWeaponId = id;
				PlayerPrefs.SetInt(primaryWeaponPrefsKey, activePrimaryWeaponId);
				CreateReserveWeaponNumSave();
				break;
			case ItemType.Secondary:
				activeSecondaryWeaponId = id;
				PlayerPrefs.SetInt(secondaryWeaponPrefsKey, activeSecondaryWeaponId);
				CreateReserveWeaponNumSave();
				break;
			case ItemType.Special:
				activeSpecialWeaponId = id;
				PlayerPrefs.SetInt(specialWeaponPrefsKey, activeSpecialWeaponId);
				CreateReserveWeaponNumSave();
				break;
			case ItemType.SuppotDrone:
				activeSupportDroneId = id;
				PlayerPrefs.SetInt(supportPrefsKey, activeSupportDroneId);
				break;
			case ItemType.PlayerModel:
				activePlayerModelId = id;
				PlayerPrefs.SetInt(characterPrefsKey, activePlayerModelId);
                break;
            case ItemType.Vehicle:
                activeVehicleId = id;
				PlayerPrefs.SetInt(vehiclePrefsKey, activeVehicleId);
                break;
            case ItemType.SpecialAbility:
                activeSpecialAbilityId = id;
				PlayerPrefs.SetInt(specialAbilityPrefsKey, activeSpecialAbilityId);
                break;
            case ItemType.Grenade:
                activeGrenadeId = id;
                 PlayerPrefs.SetInt(grenadePrefsKey, activeGrenadeId);
                break;
			default:
				break;
		}
		PlayerPrefs.Save();
    }

	/// <summary>
	/// Every category compares its unlock record's unl field with 2; types without a branch read
	/// the weapon table.
	/// </summary>
	public bool CheckIsUnlocked(ItemType it, int id)
	{
		if (it == ItemType.Primary || it == ItemType.Secondary || it == ItemType.Special)
		{
			return ItemUnlocksData.GetWeaponData(id).unl == 2;
		}
		else if (it == ItemType.PlayerModel)
		{
			return ItemUnlocksData.GetCharacterData(id).unl == 2;
		}
		else if (it == ItemType.SuppotDrone)
		{
			return ItemUnlocksData.GetDroneData(id).unl == 2;
		}
		else if (it == ItemType.Vehicle)
		{
			return ItemUnlocksData.GetVehicleData(id).unl == 2;
		}
		else if (it == ItemType.SpecialAbility)
		{
			return ItemUnlocksData.GetAbilityData(id).unl == 2;
		}
		else if (it == ItemType.Grenade)
		{
			return ItemUnlocksData.GetGrenadeData(id).unl == 2;
		}
		return ItemUnlocksData.GetWeaponData(id).unl == 2;
	}

	/// <summary>
	/// True when id equals the equipped id; Armory and ItemMod compare against the primary weapon
	/// id.
	/// </summary>
	public bool CheckIsEquiped(ItemType it, int id)
	{
		if (GetActItemIdByType(it) == id)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlocks id in the category held by UnlockItemType, which the last ChangeMode set.
	/// </summary>
	private void SaveUnlock(ItemType it, int id)
	{
		ItemUnlocksData.UnlockItem(UnlockItemType, id);
	}

	private void SaveAllActiveIds()
	{
		PlayerPrefs.SetInt(primaryWeaponPrefsKey, activePrimaryWeaponId);
		PlayerPrefs.SetInt(secondaryWeaponPrefsKey, activeSecondaryWeaponId);
		PlayerPrefs.SetInt(specialWeaponPrefsKey, activeSpecialWeaponId);
		PlayerPrefs.SetInt(supportPrefsKey, activeSupportDroneId);
		PlayerPrefs.SetInt(characterPrefsKey, activePlayerModelId);
		PlayerPrefs.SetInt(vehiclePrefsKey, activeVehicleId);
		PlayerPrefs.SetInt(specialAbilityPrefsKey, activeSpecialAbilityId);
		PlayerPrefs.SetInt(grenadePrefsKey, activeGrenadeId);
		PlayerPrefs.Save();

		CreateReserveWeaponNumSave();
	}

	/// <summary>
	/// Joins the three weapon ids as decimal digits with no separator, so 10, 0 and 30 give 10030.
	/// It encrypts that with MenuManager.MidState, keeps the result in appId and saves it under
	/// TempAppData.
	/// </summary>
	private void CreateReserveWeaponNumSave()
	{
		appId = Assets.Scripts.Common.B64X.Encrypt(activePrimaryWeaponId + "" + activeSecondaryWeaponId + "" + activeSpecialWeaponId, MenuManager.MidState);
		PlayerPrefs.SetString("TempAppData", appId);
		PlayerPrefs.Save();
	}

	protected void FindComponents()
	{
		armoryTypeButtons.Clear();
		// Passing true also collects inactive children, which matters because ChangeMode
		// deactivates the lists not in use.
		ArmoryTypeButton[] typeButtons = transform.GetComponentsInChildren<ArmoryTypeButton>(true);
		foreach (ArmoryTypeButton g in typeButtons)
		{
			armoryTypeButtons.Add(g);
		}

		ArmoryItemList[] itemLists = transform.GetComponentsInChildren<ArmoryItemList>(true);
		foreach (ArmoryItemList g in itemLists)
		{
			armoryItemLists.Add(g);
		}

		// Visualisers come only from demotransform; without it every visualising call does
		// nothing.
		if (demotransform != null)
		{
			ArmoryItemVisualiser[] visualizers = demotransform.GetComponentsInChildren<ArmoryItemVisualiser>(true);
			foreach (ArmoryItemVisualiser g in visualizers)
			{
				armoryItemVisualisers.Add(g);
			}
		}

		// Saved values take precedence. When a key is missing, primary starts at 10, special at 30
		// and the rest at 0.
		activePrimaryWeaponId = PlayerPrefs.GetInt(primaryWeaponPrefsKey, 10);
		activeSecondaryWeaponId = PlayerPrefs.GetInt(secondaryWeaponPrefsKey, 0);
		activeSpecialWeaponId = PlayerPrefs.GetInt(specialWeaponPrefsKey, 30);
		activeSupportDroneId = PlayerPrefs.GetInt(supportPrefsKey, 0);
		activePlayerModelId = PlayerPrefs.GetInt(characterPrefsKey, 0);
		activeVehicleId = PlayerPrefs.GetInt(vehiclePrefsKey, 0);
		activeSpecialAbilityId = PlayerPrefs.GetInt(specialAbilityPrefsKey, 0);
		activeGrenadeId = PlayerPrefs.GetInt(grenadePrefsKey, 0);

		// Rebuilds the combined weapon save from the loaded ids on every Awake.
		CreateReserveWeaponNumSave();

		LocalisationManager.Initialise(this.gameObject);
	}

	private void OnDisable()
	{
		lastActivatedItemId = activeItemId;
	}
}
