using UnityEngine;

/// <summary>
/// One preview stand of the armory: shows the model of the chosen item of its category, with its
/// mods. The three weapon categories share one stand.
/// </summary>
public class ArmoryItemVisualiser : MonoBehaviour
{
	public ArmoryManager.ItemType itemType;
	/// <summary>
	/// The preview models by item id.
	/// </summary>
	public GameObject[] itemModels;

	private GameObject activeModel;

	/// <summary>
	/// The weapon models are held by the stand's weapon manager, as on a mech.
	/// </summary>
	private void Awake()
	{
		WeaponManager weaponManager = GetComponent<WeaponManager>();
		foreach (Shooter shooter in GetComponentsInChildren<Shooter>(true))
		{
			shooter.WeaponManager = weaponManager;
		}
	}

	private static bool IsWeapon(ArmoryManager.ItemType it)
	{
		return it == ArmoryManager.ItemType.Primary || it == ArmoryManager.ItemType.Secondary || it == ArmoryManager.ItemType.Special;
	}

	private bool Shows(ArmoryManager.ItemType it)
	{
		return it == itemType || (IsWeapon(it) && IsWeapon(itemType));
	}

	public void ActivateItem(ArmoryManager.ItemType it, int id)
	{
		if (!Shows(it) || id < 0 || id >= itemModels.Length)
		{
			return;
		}
		for (int i = 0; i < itemModels.Length; i++)
		{
			if (itemModels[i] != null)
			{
				itemModels[i].SetActive(i == id);
			}
		}
		activeModel = itemModels[id];
	}

	/// <summary>
	/// Previews a mod on the shown model without saving it.
	/// </summary>
	public void ChangeActiveWeaponMod(ItemUnlocksData.ModType modType, int modId)
	{
		if (activeModel == null)
		{
			return;
		}
		WeaponCustomizer weaponCustomizer = activeModel.GetComponent<WeaponCustomizer>();
		if (weaponCustomizer != null && IsWeapon(itemType))
		{
			switch (modType)
			{
				case ItemUnlocksData.ModType.WeaponBarrelAttachment:
					weaponCustomizer.ApplyBarrelAttachment(modId, false);
					break;
				case ItemUnlocksData.ModType.WeaponLaserSight:
					weaponCustomizer.ApplyLaserSight(modId, false);
					break;
				case ItemUnlocksData.ModType.WeaponTargetingSystem:
					weaponCustomizer.ApplyTargetingSystem(modId, false);
					break;
				case ItemUnlocksData.ModType.WeaponAmmoType:
					weaponCustomizer.ApplyBulletType(modId, false);
					break;
				case ItemUnlocksData.ModType.WeaponMaterial:
					weaponCustomizer.ApplyMaterial(modId);
					break;
			}
		}
		CharacterCustomizer characterCustomizer = activeModel.GetComponent<CharacterCustomizer>();
		if (characterCustomizer != null && (modType == ItemUnlocksData.ModType.CharacterMaterial
			|| modType == ItemUnlocksData.ModType.DroneMaterial || modType == ItemUnlocksData.ModType.VehicleMaterial))
		{
			characterCustomizer.SetDefaultBodyMaterial(modId);
		}
	}

	public void LoadSavedItemMods(ArmoryManager.ItemType it, int id)
	{
		if (!Shows(it) || IsWeapon(it) || id < 0 || id >= itemModels.Length || itemModels[id] == null)
		{
			return;
		}
		CharacterCustomizer characterCustomizer = itemModels[id].GetComponent<CharacterCustomizer>();
		if (characterCustomizer != null)
		{
			characterCustomizer.SetCharacterMods();
		}
	}

	public void LoadSavedWeaponMods()
	{
		if (!IsWeapon(itemType) || activeModel == null)
		{
			return;
		}
		WeaponCustomizer weaponCustomizer = activeModel.GetComponent<WeaponCustomizer>();
		if (weaponCustomizer != null)
		{
			weaponCustomizer.SetShooter();
		}
	}
}
