/*
 * Acts as a button for one mod slot (modType) of one item type in the armory. CheckActive loads
 * the active item's data, reads this slot's active mod id and saved per-mod array, and shows the
 * button only when more than one entry is positive. It then calls FillPanelElements, which
 * rebuilds material lists from ItemsStatsContainer and translates names once, and RefreshButton,
 * which shows the element whose modId matches the active one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemModificationButton : MonoBehaviour
{
	public ItemModificationPanel itemModificationPanel;

	public ArmoryManager armoryManager;

	public ItemUnlocksData.ModType modType;

	public ItemUnlocksData.ItemType itemType;

	public Text modTypeText;

	public Text itemNameText;

	public Image itemImage;

	public GameObject placeHolder;

	public List<WeaponModPanelElement> panelElements = new List<WeaponModPanelElement>();

	private bool initialized;

	private ModStatsModel[] itemModsData;

	private WeaponModPanelElement weaponModPanelElement;

	private DroneDataModel droneDataModel;

	private WeaponDataModel weaponDataModel;

	private CharacterDataModel characterDataModel;

	private VehicleDataModel vehicleDataModel;

	private int[] savedModData;

	private int activeModId;

	public List<WeaponModPanelElement> availableMods = new List<WeaponModPanelElement>();

	private int ulockableCount;

	public void Activate()
	{
		itemModificationPanel.SetModType(modType);
	}

	public void SetActiveSprite(RectTransform _rectTransform)
	{
		// Puts the highlight first among this button's children and stretches it to fill the
		// button with 3 px to spare on each side.
		_rectTransform.SetParent(transform);
		_rectTransform.SetSiblingIndex(0);
		_rectTransform.anchorMin = new Vector2(0f, 0f);
		_rectTransform.anchorMax = new Vector2(1f, 1f);
		_rectTransform.offsetMin = new Vector2(-3f, -3f);
		_rectTransform.offsetMax = new Vector2(3f, 3f);
	}

	public bool CheckActive(ItemUnlocksData.ItemType _itemType, int _activeItemId)
	{
		// A button for another item type hides itself and reports false.
		if (_itemType != itemType)
		{
			gameObject.SetActive(false);
			return false;
		}
		if (itemType == ItemUnlocksData.ItemType.Weapon)
		{
			weaponDataModel = ItemUnlocksData.GetWeaponData(_activeItemId);
			// A modType that is not listed leaves activeModId and savedModData as an earlier call
			// set them.
			switch (modType)
			{
			case ItemUnlocksData.ModType.WeaponBarrelAttachment:
				activeModId = weaponDataModel.ba;
				savedModData = weaponDataModel.bad;
				break;
			case ItemUnlocksData.ModType.WeaponLaserSight:
				activeModId = weaponDataModel.ls;
				savedModData = weaponDataModel.lsd;
				break;
			case ItemUnlocksData.ModType.WeaponTargetingSystem:
				activeModId = weaponDataModel.ts;
				savedModData = weaponDataModel.tsd;
				break;
			case ItemUnlocksData.ModType.WeaponAmmoType:
				activeModId = weaponDataModel.aa;
				savedModData = weaponDataModel.aad;
				break;
			case ItemUnlocksData.ModType.WeaponMaterial:
				activeModId = weaponDataModel.mt;
				savedModData = weaponDataModel.mtd;
				break;
			}
		}
		else if (itemType == ItemUnlocksData.ItemType.Character)
		{
			characterDataModel = ItemUnlocksData.GetCharacterData(_activeItemId);
			if (modType == ItemUnlocksData.ModType.CharacterMaterial)
			{
				activeModId = characterDataModel.mt;
				savedModData = characterDataModel.mtd;
				itemType = ItemUnlocksData.ItemType.Character;
			}
		}
		else if (itemType == ItemUnlocksData.ItemType.Drone)
		{
			droneDataModel = ItemUnlocksData.GetDroneData(_activeItemId);
			if (modType == ItemUnlocksData.ModType.DroneMaterial)
			{
				activeModId = droneDataModel.mt;
				savedModData = droneDataModel.mtd;
			}
		}
		else if (itemType == ItemUnlocksData.ItemType.Vehicle)
		{
			vehicleDataModel = ItemUnlocksData.GetVehicleData(_activeItemId);
			if (modType == ItemUnlocksData.ModType.VehicleMaterial)
			{
				activeModId = vehicleDataModel.mt;
				savedModData = vehicleDataModel.mtd;
			}
		}
		// Counts positive entries. For example, {1, 0, 2} gives 2 and shows the button; one or
		// none hides it and returns false.
		ulockableCount = 0;
		for (int i = 0; i < savedModData.Length; i++)
		{
			if (savedModData[i] > 0)
			{
				ulockableCount++;
			}
		}
		if (ulockableCount > 1)
		{
			if (!gameObject.activeInHierarchy)
			{
				gameObject.SetActive(true);
			}
		}
		else if (ulockableCount <= 1)
		{
			if (gameObject.activeInHierarchy)
			{
				gameObject.SetActive(false);
			}
			return false;
		}
		FillPanelElements();
		RefreshButton(activeModId);
		return true;
	}

	public void RefreshButton(int _activeModId)
	{
		// Takes the first match. With no match, weaponModPanelElement keeps its last value, which
		// after FillPanelElements is the last element in the list.
		for (int i = 0; i < panelElements.Count; i++)
		{
			if (panelElements[i].modId == _activeModId)
			{
				weaponModPanelElement = panelElements[i];
				break;
			}
		}
		if (weaponModPanelElement != null)
		{
			itemNameText.text = weaponModPanelElement.elementName;
			itemImage.sprite = weaponModPanelElement.elementSprite;
		}
	}

	public void FillPanelElements()
	{
		// Only material slots rebuild the list, with modId set to the index in the stats pack.
		// Other slots keep the elements assigned to panelElements.
		if (modType == ItemUnlocksData.ModType.CharacterMaterial || modType == ItemUnlocksData.ModType.WeaponMaterial || modType == ItemUnlocksData.ModType.DroneMaterial || modType == ItemUnlocksData.ModType.VehicleMaterial)
		{
			panelElements.Clear();
			int activeItemId = armoryManager.ActiveItemId;
			itemModsData = ItemsStatsContainer.GetModsStatsPack(itemType, activeItemId, modType);
			for (int i = 0; i < itemModsData.Length; i++)
			{
				weaponModPanelElement = new WeaponModPanelElement(itemModsData[i].name, itemModsData[i].sprite, i, 0);
				panelElements.Add(weaponModPanelElement);
			}
		}
		for (int j = 0; j < panelElements.Count; j++)
		{
			weaponModPanelElement = panelElements[j];
			// Translated stops a name from being translated a second time on later calls. Elements
			// built above keep translatable false, so they are never translated here.
			if (weaponModPanelElement.translatable && !weaponModPanelElement.Translated)
			{
				weaponModPanelElement.elementName = LocalisationManager.Translate(weaponModPanelElement.elementName);
				weaponModPanelElement.Translated = true;
			}
		}
	}

	private void SetPanel(WeaponModPanelElement _weaponModPanelElement)
	{
		// Applies the same translate-once rule as FillPanelElements, then shows the given element.
		if (_weaponModPanelElement.translatable && !_weaponModPanelElement.Translated)
		{
			_weaponModPanelElement.elementName = LocalisationManager.Translate(_weaponModPanelElement.elementName);
			_weaponModPanelElement.Translated = true;
		}
		itemNameText.text = _weaponModPanelElement.elementName;
		itemImage.sprite = _weaponModPanelElement.elementSprite;
	}
}
/// <summary>
/// Describes one entry in a mod list, with a name, sprite, mod id and status id. Being Serializable
/// lets lists of it be set in the Unity inspector. The constructor leaves translatable false.
/// </summary>
[Serializable]
public class WeaponModPanelElement
{
	/// <summary>
	/// Private and not serialized, so every element starts untranslated.
	/// </summary>
	private bool translated;

	public string elementName;

	public Sprite elementSprite;

	public int modId;

	public int statusId;

	public bool translatable;

	public bool Translated
	{
		get
		{
			return translated;
		}
		set
		{
			translated = value;
		}
	}

	public WeaponModPanelElement(string _elementName, Sprite _elementSprite, int _modId, int _statusId)
	{
		elementName = _elementName;
		elementSprite = _elementSprite;
		modId = _modId;
		statusId = _statusId;
	}
}
