/*
 * Builds the armory screen under the given transform. An ArmoryManager is created first, with its
 * preview stands, a touch area that turns them, and the buy and level-requirement buttons. Then,
 * for each row of the category table, it adds a type button and an item list filled with one
 * ArmoryItemButton per item id. A separate mod list holds the modification panel, which the
 * customize button opens, and whose mod buttons are filled from Data.Items. The builders keep no
 * state of their own; they wire everything through fields of the components they create.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The armory of the menu: category buttons, an item list a category with its item buttons, the
// mod screen, the buy and customize buttons, and the preview stands.
public static class Armory
{
	/// <summary>
	/// Each row is a category with an inclusive range of item ids, so (10, 29) gives twenty
	/// buttons, Item10 to Item29. The three weapon ranges split the ids as BattlePrefabs.Weapon
	/// does: Secondary 0 to 9 are its pistols, Special 30 to 39 are its launchers, and Primary 10
	/// to 29 are the rest. The other ranges match the counts of Mech, Drone, Vehicle, Ability and
	/// Grenade prefabs registered there.
	/// </summary>
	static readonly (ArmoryManager.ItemType type, int first, int last)[] categories =
	{
		(ArmoryManager.ItemType.Primary, 10, 29),
		(ArmoryManager.ItemType.Secondary, 0, 9),
		(ArmoryManager.ItemType.Special, 30, 39),
		(ArmoryManager.ItemType.PlayerModel, 0, 1),
		(ArmoryManager.ItemType.SuppotDrone, 0, 2),
		(ArmoryManager.ItemType.Vehicle, 0, 1),
		(ArmoryManager.ItemType.SpecialAbility, 0, 3),
		(ArmoryManager.ItemType.Grenade, 0, 2),
	};

	public static void Build(Transform screen)
	{
		ArmoryManager armory = global::Build.Add<ArmoryManager>("ArmoryManager", screen);
		// The stands are built before the rotator because the rotator is aimed at their transform
		// a few lines below.
		armory.demotransform = Stands();
		// A finger on the preview turns the models round.
		var rotator = global::Build.Add<UnityStandardAssets.CrossPlatformInput.ObjectTouchRotator>("PreviewTouchArea", screen);
		// The Image gives the touch area something on the canvas to receive the touch.
		rotator.gameObject.AddComponent<Image>();
		rotator.targetItem = armory.demotransform.transform;
		rotator.rotationRate = 5f;
		// Buy equips the shown item through ArmoryManager.EquipItem; the level-requirement button
		// gets no action.
		armory.btnBuy = global::Build.Button("BuyButton", armory.transform, armory.EquipItem).gameObject.AddComponent<RectTransform>();
		armory.btnLevelReq = global::Build.Button("LevelReqButton", armory.transform, null).gameObject.AddComponent<RectTransform>();
		// The price and level texts are children of their buttons, so they show and move with
		// them.
		armory.itemPriceText = global::Build.Text("ItemPriceText", armory.btnBuy);
		armory.itemLevelReqText = global::Build.Text("ItemLevelReqText", armory.btnLevelReq);

		foreach (var category in categories)
		{
			// The button is named after the category, for example PrimaryButton, and carries the
			// same ItemType as the list made for it just below.
			ArmoryTypeButton typeButton = global::Build.Add<ArmoryTypeButton>(category.type + "Button", armory.transform);
			global::Build.AddButton(typeButton.gameObject, typeButton.ChangeMode);
			typeButton.itemType = category.type;
			typeButton.bgImage = typeButton.GetComponent<Image>();

			// The list is named after the category too, for example SecondaryList, and takes the
			// category's type.
			ArmoryItemList list = ItemList(armory.transform, category.type.ToString() + "List", category.type);
			// Both ends are inclusive, so a (0, 1) row such as PlayerModel gives Item0 and Item1.
			for (int id = category.first; id <= category.last; id++)
			{
				ArmoryItemButton button = global::Build.Add<ArmoryItemButton>("Item" + id, list.transform);
				global::Build.AddButton(button.gameObject, button.Select);
				// The button keeps the raw item id, not its position in the list, so Primary
				// buttons hold ids 10 to 29.
				button.itemId = id;
				button.itemImage = button.GetComponent<Image>();
				button.priceText = global::Build.Text("Price", button.transform);
				button.lockedMark = global::Build.Object("Locked", button.transform);
				button.equippedMark = global::Build.Object("Equipped", button.transform);
				button.selectedMark = global::Build.Object("Selected", button.transform, false);
			}
		}

		// The mod list shares ItemType.ItemMod with the customize button made below, in the same
		// way each category's list shares its type with its type button.
		ArmoryItemList modList = ItemList(armory.transform, "ItemModList", ArmoryManager.ItemType.ItemMod);
		ItemModificationPanel panel = ModPanel(modList.transform, armory);
		ArmoryTypeButton customize = global::Build.Add<ArmoryTypeButton>("CustomizeButton", armory.transform);
		customize.itemType = ArmoryManager.ItemType.ItemMod;
		// The click first runs the button's own ChangeMode and then opens the mod panel.
		global::Build.AddButton(customize.gameObject, () => { customize.ChangeMode(); panel.Activate(); });
		armory.btnCustomize = customize.gameObject.AddComponent<RectTransform>();
		global::Build.Button("CloseShopButton", armory.transform, armory.CloseShop);
	}

	/// <summary>
	/// Every list gets the same eight stat panels whatever its item type.
	/// </summary>
	static ArmoryItemList ItemList(Transform parent, string name, ArmoryManager.ItemType type)
	{
		ArmoryItemList list = global::Build.Add<ArmoryItemList>(name, parent);
		list.itemType = type;
		list.itemNameText = global::Build.Text("ItemName", list.transform);
		list.itemDescriptionText = global::Build.Text("ItemDescription", list.transform);
		list.damagePanel = InfoPanel(list.transform, "Damage");
		list.fireRatePanel = InfoPanel(list.transform, "FireRate");
		list.recoilPanel = InfoPanel(list.transform, "Recoil");
		list.distancePanel = InfoPanel(list.transform, "Distance");
		list.heatPanel = InfoPanel(list.transform, "Heat");
		list.weightPanel = InfoPanel(list.transform, "Weight");
		list.armorPanel = InfoPanel(list.transform, "Armor");
		list.speedPanel = InfoPanel(list.transform, "Speed");
		return list;
	}

	/// <summary>
	/// Both sliders use a maximum of 1000, so a base value and its bonus are drawn on the same
	/// scale.
	/// </summary>
	static ItemInfoPanel InfoPanel(Transform parent, string stat)
	{
		ItemInfoPanel panel = global::Build.Add<ItemInfoPanel>(stat + "Panel", parent);
		panel.infoText = global::Build.Text(stat + "Text", panel.transform);
		panel.statsSliderBase = global::Build.Add<Slider>("Base", panel.transform);
		panel.statsSliderBase.maxValue = 1000f;
		panel.statsSliderBonus = global::Build.Add<Slider>("Bonus", panel.transform);
		panel.statsSliderBonus.maxValue = 1000f;
		panel.statsSliderBonusImage = global::Build.Image("BonusFill", panel.statsSliderBonus.transform);
		return panel;
	}

	static ItemModificationPanel ModPanel(Transform parent, ArmoryManager armory)
	{
		ItemModificationPanel panel = global::Build.Add<ItemModificationPanel>("ItemModificationPanel", parent);
		panel.modTypeText = global::Build.Text("ModType", panel.transform);
		panel.itemNameText = global::Build.Text("ModName", panel.transform);
		panel.itemImage = global::Build.Image("ModImage", panel.transform);
		panel.lockedImage = global::Build.Image("ModLocked", panel.transform);
		panel.itemImageLeft = global::Build.Image("ModImageLeft", panel.transform);
		panel.lockedImageLeft = global::Build.Image("ModLockedLeft", panel.transform);
		panel.itemImageRight = global::Build.Image("ModImageRight", panel.transform);
		panel.lockedImageRight = global::Build.Image("ModLockedRight", panel.transform);
		// The price text sits inside the purchase button.
		panel.purchaseButton = global::Build.Button("PurchaseButton", panel.transform, panel.UnlockMod);
		panel.modPriceText = global::Build.Text("ModPrice", panel.purchaseButton.transform);
		panel.activateButton = global::Build.Button("ActivateButton", panel.transform, panel.ActivateMod);
		panel.activatedText = global::Build.Rect("Activated", panel.transform);
		panel.activeTransform = global::Build.Rect("ActiveFrame", panel.transform);
		// The two swipe buttons call one method, with false for left and true for right.
		global::Build.Button("SwipeLeft", panel.transform, () => panel.Swipe(false));
		global::Build.Button("SwipeRight", panel.transform, () => panel.Swipe(true));

		ItemsData items = Data.Items;
		// Each row pairs a mod type with the item kind it belongs to and the stat models listed
		// for it; the four material rows have no list.
		var modButtons = new (ItemUnlocksData.ModType mod, ItemUnlocksData.ItemType item, ModStatsModel[] elements)[]
		{
			(ItemUnlocksData.ModType.WeaponBarrelAttachment, ItemUnlocksData.ItemType.Weapon, items.barrelAttachments),
			(ItemUnlocksData.ModType.WeaponLaserSight, ItemUnlocksData.ItemType.Weapon, items.laserSights),
			(ItemUnlocksData.ModType.WeaponTargetingSystem, ItemUnlocksData.ItemType.Weapon, items.targetingSystems),
			(ItemUnlocksData.ModType.WeaponAmmoType, ItemUnlocksData.ItemType.Weapon, items.ammoTypes),
			(ItemUnlocksData.ModType.WeaponMaterial, ItemUnlocksData.ItemType.Weapon, null),
			(ItemUnlocksData.ModType.CharacterMaterial, ItemUnlocksData.ItemType.Character, null),
			(ItemUnlocksData.ModType.DroneMaterial, ItemUnlocksData.ItemType.Drone, null),
			(ItemUnlocksData.ModType.VehicleMaterial, ItemUnlocksData.ItemType.Vehicle, null),
		};
		// The array has one slot per table row, and button i is stored at index i, in table order.
		panel.itemModButtons = new ItemModificationButton[modButtons.Length];
		for (int i = 0; i < modButtons.Length; i++)
		{
			ItemModificationButton button = global::Build.Add<ItemModificationButton>(modButtons[i].mod + "Button", panel.transform);
			global::Build.AddButton(button.gameObject, button.Activate);
			button.itemModificationPanel = panel;
			button.armoryManager = armory;
			button.modType = modButtons[i].mod;
			button.itemType = modButtons[i].item;
			button.modTypeText = global::Build.Text("ModTypeText", button.transform, modButtons[i].mod.ToString());
			button.itemNameText = global::Build.Text("ModName", button.transform);
			button.itemImage = global::Build.Image("ModImage", button.transform);
			// Material mods have a null list and so leave their buttons with no panel elements.
			if (modButtons[i].elements != null)
			{
				foreach (ModStatsModel m in modButtons[i].elements)
				{
					// The element is named after the stat model, takes a sprite looked up by that
					// same name, keeps the model's id, and passes 0 as its last argument.
					WeaponModPanelElement element = new WeaponModPanelElement(m.name, global::Build.Sprite(m.name), m.id, 0);
					element.translatable = true;
					button.panelElements.Add(element);
				}
			}
			panel.itemModButtons[i] = button;
		}
		// The panel gets five placeholder objects, Placeholder0 to Placeholder4.
		panel.placeholders = new GameObject[5];
		for (int i = 0; i < 5; i++) panel.placeholders[i] = global::Build.Object("Placeholder" + i, panel.transform);
		return panel;
	}

	// The preview stands: a model an item, shown by ArmoryItemVisualiser.
	static GameObject Stands()
	{
		// The stand counts match the registered prefabs: 40 weapons, 2 mechs, 3 drones and 2
		// vehicles. All 40 weapons sit on the Primary stand.
		GameObject stands = global::Build.Object("ArmoryDemo");
		Stand(stands.transform, ArmoryManager.ItemType.Primary, 40, null);
		Stand(stands.transform, ArmoryManager.ItemType.PlayerModel, 2, CharacterStats.ActorType.Character);
		Stand(stands.transform, ArmoryManager.ItemType.SuppotDrone, 3, CharacterStats.ActorType.Drone);
		Stand(stands.transform, ArmoryManager.ItemType.Vehicle, 2, CharacterStats.ActorType.Vehicle);
		return stands;
	}

	/// <summary>
	/// A null actorType marks the weapon stand. Any other value builds bare character models of
	/// that actor type.
	/// </summary>
	static void Stand(Transform parent, ArmoryManager.ItemType type, int count, CharacterStats.ActorType? actorType)
	{
		ArmoryItemVisualiser stand = global::Build.Add<ArmoryItemVisualiser>(type + "Stand", parent);
		stand.itemType = type;
		stand.itemModels = new GameObject[count];
		if (!actorType.HasValue)
		{
			// The weapons' stand holds them as a mech's weapon manager does, each with its customizer.
			stand.gameObject.AddComponent<ComponentFinder>();
			stand.gameObject.AddComponent<WeaponManager>();
			for (int id = 0; id < count; id++)
			{
				// Each model is an instance of the registered prefab WeaponN. It is renamed to
				// PrimaryModelN and hidden until it is chosen.
				stand.itemModels[id] = UnityEngine.Object.Instantiate(Prefabs.Get("Weapon" + id), stand.transform);
				stand.itemModels[id].name = type + "Model" + id;
				stand.itemModels[id].SetActive(false);
			}
			return;
		}
		for (int id = 0; id < count; id++)
		{
			GameObject model = global::Build.Object(type + "Model" + id, stand.transform, false);
			global::Build.Add<MeshRenderer>("Mesh", model.transform);
			model.AddComponent<ComponentFinder>();
			CharacterStats stats = model.AddComponent<CharacterStats>();
			stats.actorType = actorType.Value;
			// The model's actorId is its index on the stand, 0 to count - 1.
			stats.actorId = id;
			stats.maxHealth = 100f;
			CharacterCustomizer customizer = model.AddComponent<CharacterCustomizer>();
			// GetChild(0) is the Mesh object added a few lines above, the model's only child at
			// this point.
			customizer.renderers = new System.Collections.Generic.List<Transform> { model.transform.GetChild(0) };
			stand.itemModels[id] = model;
		}
	}
}
