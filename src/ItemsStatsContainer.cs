/*
 * A singleton component that holds inspector-filled stat tables for weapons, drones, characters,
 * vehicles, special abilities and grenades, plus tables of modification bonuses. The static
 * methods resolve `instance` and then forward to private instance methods. On first access,
 * `instance` finds or loads the component, and Initialize publishes the table sizes. Four temp
 * data models hold the mod index chosen for each slot of each item kind. GetTotalModsStats with
 * reload refills them from ItemUnlocksData, and ChangeModsStats overwrites one slot to preview a
 * choice. A total adds up the bonus fields of the table entries those indices point to. The temp
 * models persist between calls, so the order of reload, change and total calls decides the result.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System;
using Object = UnityEngine.Object;

public class ItemsStatsContainer : MonoBehaviour
{
	/// <summary>
	/// Cached singleton; it is null until `instance` is first read, and it is read again after the
	/// object is destroyed.
	/// </summary>
	private static ItemsStatsContainer _instance;

    public ItemStatsModel[] weaponsStatsModels;
    [Space(10)]
    public ItemStatsModel[] droneStatsModels;
    [Space(10)]
    public ItemStatsModel[] characterStatsModels;
    [Space(10)]
    public ItemStatsModel[] vehicleStatsModels;
    [Space(10)]
    public ItemStatsModel[] specialAbilitiesStatsModels;
    [Space(10)]
    public ItemStatsModel[] grenadeStatsModels;

    [Space(30)]
    public ModStatsModel[] weaponBarrelAttachmentTypes;
    [Space(10)]
    public ModStatsModel[] weaponLaserSightTypes;
    [Space(10)]
    public ModStatsModel[] weaponTargetingSystemTypes;
    [Space(10)]
    public ModStatsModel[] weaponAmmoTypeTypes;


    [Space(30)]
    public ModStatsModel[] weaponMaterialTypes;
    [Space(10)]
    public ModStatsModel[] characterMaterialTypes;
    [Space(10)]
    public ModStatsModel[] droneMaterialTypes;
    [Space(10)]
    public ModStatsModel[] vehicleMaterialTypes;

    /// <summary>
    /// Hold mod indices per slot for the item last reloaded, plus any edits from ChangeModsStats.
    /// GetTotalModsStats reads them, and they keep their values between calls.
    /// </summary>
    private WeaponDataModel tempWeaponDataModel;
    private CharacterDataModel tempCharacterDataModel;
    private DroneDataModel tempDroneDataModel;
    private VehicleDataModel tempVehicleDataModel;

    /// <summary>
    /// Scratch reference shared by the pack and single-mod lookups; after a lookup it holds
    /// whichever table was returned last.
    /// </summary>
    private ModStatsModel[] modStatsModelTemp;

    /// <summary>
    /// Copied from the table lengths in Initialize; each is zero until `instance` has been resolved
    /// once.
    /// </summary>
    public static int weaponStatsModelsCount;
    public static int dronesStatsModelsCount;
    public static int charactersStatsModelsCount;
    public static int vehiclesStatsModelsCount;

    /// <summary>
    /// Lets data serialized under the field name "itemData" load into this field.
    /// </summary>
    [FormerlySerializedAs("itemData")]
    [SerializeField]
    public ItemData[] weaponsData;

    /// <summary>
    /// Running total rebuilt by each GetTotalModsStatsInstance call.
    /// </summary>
    private ModStatsModel tempModStatsModel;
    /// <summary>
    /// Each combine call points this at the new object it returns.
    /// </summary>
    private ModStatsModel combinedModStatsModel;
    private ModStatsModel modBonuses;


    /// <summary>
    /// Runs each time `instance` resolves a fresh object. Besides publishing the counts, it
    /// overwrites every weapon's id with its array index, so weaponsStatsModels[3].id becomes 3
    /// whatever the inspector held. The other kinds keep their inspector ids.
    /// </summary>
    private void Initialize()
	{
        weaponStatsModelsCount = weaponsStatsModels.Length;
        dronesStatsModelsCount = droneStatsModels.Length;
        charactersStatsModelsCount = characterStatsModels.Length;
        vehiclesStatsModelsCount = vehicleStatsModels.Length;

        for (int i = 0; i < weaponsStatsModels.Length; i++)
        {
            weaponsStatsModels[i].id = i;
        }

    }



    //CALCULATED STATS
    private ItemStatsModel GetItemStatsInstance(ItemUnlocksData.ItemType itemType, int id)
    {
        // Picks the table by type and indexes it directly, so an id outside the table throws
        // IndexOutOfRangeException. ItemStatsModel is a class, so callers receive the table's own
        // element, and any edit they make changes the shared data.
        switch (itemType)
        {
            case ItemUnlocksData.ItemType.Weapon:
                return weaponsStatsModels[id];
            case ItemUnlocksData.ItemType.Character:
                return characterStatsModels[id];
            case ItemUnlocksData.ItemType.Drone:
                return droneStatsModels[id];
            case ItemUnlocksData.ItemType.Vehicle:
                return vehicleStatsModels[id];
            case ItemUnlocksData.ItemType.SpecialAbility:
                return specialAbilitiesStatsModels[id];
            case ItemUnlocksData.ItemType.Grenade:
                return grenadeStatsModels[id];
            default:
                // Item types with no case of their own read the weapon table.
                return weaponsStatsModels[id];
        }
    }

    /// <summary>
    /// The Primary, Secondary and Special slots share the weapon table. Any type not matched below
    /// falls through to the vehicle table.
    /// </summary>
    private ItemStatsModel GetItemStatsInstance(ArmoryManager.ItemType itemType, int id)
    {
        if (itemType == ArmoryManager.ItemType.Primary || 
            itemType == ArmoryManager.ItemType.Secondary || 
            itemType == ArmoryManager.ItemType.Special)
        {
            return weaponsStatsModels[id];
        }
        else if (itemType == ArmoryManager.ItemType.PlayerModel)
        {
            return characterStatsModels[id];
        }
        else if (itemType == ArmoryManager.ItemType.SuppotDrone)
        {
            return droneStatsModels[id];
        }
        else if (itemType == ArmoryManager.ItemType.SpecialAbility)
        {
            return specialAbilitiesStatsModels[id];
        }
        else if (itemType == ArmoryManager.ItemType.Grenade)
        {
            return grenadeStatsModels[id];
        }
        else
        {
            return vehicleStatsModels[id];
        }
      
    }

    private void ChangeModsStatsInstance(ItemUnlocksData.ModType modType, int id)  //CHANGE MODS TEMP STATSDATA
    {
        // Stores the chosen mod index in the matching temp model without checking its range.
        // Placeholder and unknown mod types change nothing. The next GetTotalModsStats call
        // without reload sums with this index.
        switch (modType)
        {
            case ItemUnlocksData.ModType.WeaponBarrelAttachment:
                tempWeaponDataModel.ba = id;
                break;
            case ItemUnlocksData.ModType.WeaponLaserSight:
                tempWeaponDataModel.ls = id;
                break;
            case ItemUnlocksData.ModType.WeaponTargetingSystem:
                tempWeaponDataModel.ts = id;
                break;
            case ItemUnlocksData.ModType.WeaponMaterial:
                tempWeaponDataModel.mt = id;
                break;
            case ItemUnlocksData.ModType.WeaponAmmoType:
                tempWeaponDataModel.aa = id;
                break;
            case ItemUnlocksData.ModType.WeaponPlaceHolder1:
                break;
            case ItemUnlocksData.ModType.WeaponPlaceHolder2:
                break;
            case ItemUnlocksData.ModType.CharacterMaterial:
                tempCharacterDataModel.mt = id;
                break;
            case ItemUnlocksData.ModType.CharacterPlaceHolder1:
                break;
            case ItemUnlocksData.ModType.CharacterPlaceHolder2:
                break;
            case ItemUnlocksData.ModType.DroneMaterial:
                tempDroneDataModel.mt = id;
                break;
            case ItemUnlocksData.ModType.DronePlaceHolder1:
                break;
            case ItemUnlocksData.ModType.DronePlaceHolder2:
                break;
            case ItemUnlocksData.ModType.VehicleMaterial:
                tempVehicleDataModel.mt = id;
                break;
            case ItemUnlocksData.ModType.VehiclePlaceHolder1:
                break;
            case ItemUnlocksData.ModType.VehiclePlaceHolder2:
                break;
            default:
                break;


        }
    }

    private ModStatsModel CombineModStatsModels(ModStatsModel msm1, ModStatsModel msm2)
    {
        // Each call builds a fresh object and sums only the eight bonus fields, so neither input
        // changes. Name, id, priceProportion, levelRequirement, material and sprite stay at their
        // defaults. For example, damageBonus 5 plus 3 gives 8.
        combinedModStatsModel = new ModStatsModel();

        combinedModStatsModel.damageBonus = msm1.damageBonus + msm2.damageBonus;
        combinedModStatsModel.fireRateBonus = msm1.fireRateBonus + msm2.fireRateBonus;
        combinedModStatsModel.recoilBonus = msm1.recoilBonus + msm2.recoilBonus;
        combinedModStatsModel.overheatBonus = msm1.overheatBonus + msm2.overheatBonus;
        combinedModStatsModel.distanceBonus = msm1.distanceBonus + msm2.distanceBonus;
        combinedModStatsModel.weightBonus = msm1.weightBonus + msm2.weightBonus;
        combinedModStatsModel.armorBonus = msm1.armorBonus + msm2.armorBonus;
        combinedModStatsModel.speedBonus = msm1.speedBonus + msm2.speedBonus;

        return combinedModStatsModel;
    }

    private ModStatsModel GetTotalModsStatsInstance(ItemUnlocksData.ItemType itemType, int id, bool reload = false)
    {
        // Starts from all-zero bonuses, so the result is just the sum of the selected mods. Item
        // types without a case return this zero model.
        tempModStatsModel = new ModStatsModel();
        switch (itemType)
        {
            case ItemUnlocksData.ItemType.Weapon:

                // With reload, the saved selection for this id replaces the temp model. Without
                // reload, id is not read, and the temp model's current indices are summed instead.
                // For example, after a reload for weapon 2 followed by
                // ChangeModsStats(WeaponLaserSight, 4), a call without reload sums laser sight
                // entry 4 with weapon 2's other saved slots.
                if (reload)
                    tempWeaponDataModel = ItemUnlocksData.GetWeaponData(id);

                // Weapons sum five slots, in the order barrel, laser, targeting, ammo and
                // material. Since addition is commutative, that order does not change the totals.
                // An index beyond its table throws.
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, weaponBarrelAttachmentTypes[tempWeaponDataModel.ba]);
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, weaponLaserSightTypes[tempWeaponDataModel.ls]);
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, weaponTargetingSystemTypes[tempWeaponDataModel.ts]);
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, weaponAmmoTypeTypes[tempWeaponDataModel.aa]);
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, weaponMaterialTypes[tempWeaponDataModel.mt]);
                break;

            case ItemUnlocksData.ItemType.Character:
                if (reload)
                    tempCharacterDataModel = ItemUnlocksData.GetCharacterData(id);

                // The character total reads the shared characterMaterialTypes table, not the
                // item's customMaterials table that the item-aware pack lookup returns.
                tempModStatsModel = CombineModStatsModels(tempModStatsModel, characterMaterialTypes[tempCharacterDataModel.mt]);
                break;
            case ItemUnlocksData.ItemType.Drone:
                if (reload)
                    tempDroneDataModel = ItemUnlocksData.GetDroneData(id);

                tempModStatsModel = CombineModStatsModels(tempModStatsModel, droneMaterialTypes[tempDroneDataModel.mt]);
                break;
            case ItemUnlocksData.ItemType.Vehicle:
                if (reload)
                    tempVehicleDataModel = ItemUnlocksData.GetVehicleData(id);

                tempModStatsModel = CombineModStatsModels(tempModStatsModel, vehicleMaterialTypes[tempVehicleDataModel.mt]);
                break;
            default:
                break;
        }

        return tempModStatsModel;
    }


    private ModStatsModel[] GetModsStatsPackInstance(ItemUnlocksData.ModType modType)
    {
        // Returns the shared table itself, not a copy. Placeholder and other types get null.
        switch (modType)
        {
            case ItemUnlocksData.ModType.WeaponBarrelAttachment:
                return weaponBarrelAttachmentTypes;
            case ItemUnlocksData.ModType.WeaponLaserSight:
                return weaponLaserSightTypes;
            case ItemUnlocksData.ModType.WeaponTargetingSystem:
                return weaponTargetingSystemTypes;
            case ItemUnlocksData.ModType.WeaponAmmoType:
                return weaponAmmoTypeTypes;
            case ItemUnlocksData.ModType.WeaponMaterial:
                return weaponMaterialTypes;
            case ItemUnlocksData.ModType.CharacterMaterial:
                return characterMaterialTypes;
            case ItemUnlocksData.ModType.DroneMaterial:
                return droneMaterialTypes;
            case ItemUnlocksData.ModType.VehicleMaterial:
                return vehicleMaterialTypes;
            default:
                return null;
        }
    }

    /// <summary>
    /// For character, drone and vehicle material the item's own customMaterials is used when it has
    /// entries; otherwise the shared material table of that kind is used. A null customMaterials
    /// throws here.
    /// </summary>
    private ModStatsModel[] GetModsStatsPackInstance(ItemUnlocksData.ItemType itemType, int itemId, ItemUnlocksData.ModType modType)
    {
        // Only modType selects the branch. itemType is not read, and itemId is used only by the
        // three material cases.
        switch (modType)
        {
            case ItemUnlocksData.ModType.WeaponBarrelAttachment:
                return weaponBarrelAttachmentTypes;
            case ItemUnlocksData.ModType.WeaponLaserSight:
                return weaponLaserSightTypes;
            case ItemUnlocksData.ModType.WeaponTargetingSystem:
                return weaponTargetingSystemTypes;
            case ItemUnlocksData.ModType.WeaponMaterial:
                return weaponMaterialTypes;
            case ItemUnlocksData.ModType.WeaponAmmoType:
                return weaponAmmoTypeTypes;
            case ItemUnlocksData.ModType.CharacterMaterial:

                // itemId indexes the character table directly, so an out-of-range id throws before
                // the material check runs.
                modStatsModelTemp = characterStatsModels[itemId].customMaterials;

                if (modStatsModelTemp.Length > 0)
                {
                    return modStatsModelTemp;
                }
                else
                {
                    return characterMaterialTypes;
                }

            case ItemUnlocksData.ModType.DroneMaterial:

                modStatsModelTemp = droneStatsModels[itemId].customMaterials;

                if (modStatsModelTemp.Length > 0)
                {
                    return modStatsModelTemp;
                }
                else
                {
                    return droneMaterialTypes;
                }

            case ItemUnlocksData.ModType.VehicleMaterial:
                
                modStatsModelTemp = vehicleStatsModels[itemId].customMaterials;

                if (modStatsModelTemp.Length > 0)
                {
                    return modStatsModelTemp;
                }
                else
                {
                    return vehicleMaterialTypes;
                }

            default:
                return null;
        }
    }

    private ModStatsModel GetModsStatsInstance(ItemUnlocksData.ModType modType, int modId)
    {
        modStatsModelTemp = GetModsStatsPackInstance(modType);

        // The range check covers only the upper end. For a table of length 3, modId 3 gives null
        // instead of throwing, while a negative modId still throws.
        if (modStatsModelTemp.Length > modId)
        {
            return modStatsModelTemp[modId];
        }

        return null;
    }

    private ModStatsModel GetModsStatsInstance(ItemUnlocksData.ItemType itemType, int itemId, ItemUnlocksData.ModType modType, int modId)
    {
        // Material kinds resolve to the item's custom table when it has entries, so the same modId
        // can point to a different entry for each item.
        modStatsModelTemp = GetModsStatsPackInstance(itemType, itemId, modType);

        // The same upper-bound check as above, but applied to the table the item chose.
        if (modStatsModelTemp.Length > modId)
        {
            return modStatsModelTemp[modId];
        }

        return null;
    }

    public static ItemStatsModel GetItemStats(ItemUnlocksData.ItemType itemType, int id)
	{
        // Every static accessor reads `instance`, so the first call of any of them triggers the
        // lookup and Initialize.
        return instance.GetItemStatsInstance(itemType, id);
	}

    public static ItemStatsModel GetItemStats(ArmoryManager.ItemType itemType, int id)
    {
        return instance.GetItemStatsInstance(itemType, id);
    }

    public static ModStatsModel GetTotalModsStats(ItemUnlocksData.ItemType itemType, int id, bool reload)
    {
        return instance.GetTotalModsStatsInstance(itemType, id, reload);
    }

    public static void ChangeModsStats(ItemUnlocksData.ModType modType, int id)
    {
        // Changes shared temp state, so it only affects totals requested later without reload.
        instance.ChangeModsStatsInstance(modType, id);
    }

    public static ModStatsModel GetModsStats(ItemUnlocksData.ModType modType, int id)
    {
        return instance.GetModsStatsInstance(modType, id);
    }

    public static ModStatsModel GetModsStats(ItemUnlocksData.ItemType itemType, int itemId, ItemUnlocksData.ModType modType, int id)
    {
        return instance.GetModsStatsInstance(itemType, itemId, modType, id);
    }

    public static ModStatsModel[] GetModsStatsPack(ItemUnlocksData.ModType modType)
    {
        return instance.GetModsStatsPackInstance(modType);
    }

    public static ModStatsModel[] GetModsStatsPack(ItemUnlocksData.ItemType itemType, int itemId, ItemUnlocksData.ModType modType)
    {
        return instance.GetModsStatsPackInstance(itemType, itemId, modType);
    }



    /// <summary>
    /// Lazy singleton. It prefers an existing component in the loaded scenes. Failing that, it
    /// clones the prefab named "ItemsStatsContainer" from a Resources folder, which must carry this
    /// component, and keeps the clone across scene loads.
    /// </summary>
    public static ItemsStatsContainer instance
	{
		get 
		{
            // Unity's overloaded == also reports a destroyed object as null, so a destroyed
            // instance is looked up or loaded again.
            if (_instance == null) 
			{
				_instance = (ItemsStatsContainer)FindObjectOfType (typeof(ItemsStatsContainer));
				
				if(_instance == null)
				{
					GameObject singleton = Instantiate (Resources.Load<GameObject>("ItemsStatsContainer"));

                    _instance = singleton.GetComponent<ItemsStatsContainer>();
					singleton.name = "(singleton) " + typeof(ItemsStatsContainer);

					DontDestroyOnLoad (singleton);
                    // These temp models and the running total are created only on this
                    // prefab-loading path.
                    _instance.tempWeaponDataModel = new WeaponDataModel();
                    _instance.tempCharacterDataModel = new CharacterDataModel();
                    _instance.tempDroneDataModel = new DroneDataModel();
                    _instance.tempVehicleDataModel = new VehicleDataModel();
                    _instance.tempModStatsModel = new ModStatsModel();
                }

				
				// Runs after both the scene lookup and prefab loading, so the counts and weapon
				// ids are refreshed every time a new instance is resolved.
				_instance.Initialize();
			}
			
			return _instance;
		}
	}

}
