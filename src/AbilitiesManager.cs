/*
 * Routes a player's grenade, drone, class and special ability slots to their AbilityActivator
 * components by action type. Awake caches the PlayerController and NetworkAgent. Start runs its
 * setup only on the locally controlled player: it spawns the special ability from the saved armory
 * choice, sends that id through the NetworkAgent, then binds the on-screen buttons. The public
 * action methods look up the slot and do nothing when it is empty. Remote copies skip bonus ammo
 * and saving, and only they replay incoming shoot RPCs.
 */
using System;
using UnityEngine;

public class AbilitiesManager : MonoBehaviour
{
	public AbilityActivator abilityGranade;

	public AbilityActivator abilityDrone;

	public AbilityActivator abilityClass;

	[SerializeField]
	private AbilityActivator abilitySpecial;

	private PhotonView photonView;

	private PlayerController playerController;

	private NetworkAgent networkAgent;

	/// <summary>
	/// True only on the copy this client controls. It is set in Start and gates bonus ammo, saving,
	/// loading and replayed shots.
	/// </summary>
	private bool localPlayer;

	public AbilityActivator AbilitySpecial
	{
		get
		{
			return this.abilitySpecial;
		}
	}

	private void Awake()
	{
		this.FindComponents();
	}

	private void Start()
	{
		// Remote copies carry this component too, but they are not PlayerSpawner.myActivePlayer.
		// The special shooter is spawned before AssignButtons because the Ultimate button binds to
		// abilitySpecial.
		if (this.playerController != null && gameObject == PlayerSpawner.myActivePlayer)
		{
			this.localPlayer = true;
			this.InitializeSuperShooter();
			this.AssignButtons();
		}
	}

	/// <summary>
	/// Reading ReadyToFire can flash an error on the slot's button, so this check has a visible
	/// side effect. An empty slot reports not ready.
	/// </summary>
	public bool ReadyToFire(ActionsController.ActionType _actionType)
	{
		return this.GetAbilityActivator(_actionType) != null && this.GetAbilityActivator(_actionType).ReadyToFire;
	}

	public float GetActivationTime(ActionsController.ActionType _actionType)
	{
		return this.GetAbilityActivator(_actionType) != null ? this.GetAbilityActivator(_actionType).activationTime : 0f;
	}

	public float GetFireTime(ActionsController.ActionType _actionType)
	{
		return this.GetAbilityActivator(_actionType) != null ? this.GetAbilityActivator(_actionType).fireTime : 0f;
	}

	public void StartAction(ActionsController.ActionType _actionType)
	{
		if (this.GetAbilityActivator(_actionType) == null)
		{
			return;
		}
		this.GetAbilityActivator(_actionType).StartAction();
	}

	public void Fire(ActionsController.ActionType _actionType)
	{
		if (this.GetAbilityActivator(_actionType) == null)
		{
			return;
		}
		this.GetAbilityActivator(_actionType).Fire();
	}

	public void CancelAction(ActionsController.ActionType _actionType)
	{
		if (this.GetAbilityActivator(_actionType) == null)
		{
			return;
		}
		this.GetAbilityActivator(_actionType).CancelAction();
	}

	public void DisableAimEffect(ActionsController.ActionType _actionType)
	{
		if (this.GetAbilityActivator(_actionType) == null)
		{
			return;
		}
		this.GetAbilityActivator(_actionType).DisableAimEffect();
	}

	/// <summary>
	/// Only the local player gains the ammo. When withEffect is set, the screen flashes blue after
	/// the ammo is added.
	/// </summary>
	public void RecieveSpecialBonusAmmo(ActionsController.ActionType _actionType, bool withEffect)
	{
		if (!this.localPlayer)
		{
			return;
		}
		if (this.GetAbilityActivator(_actionType) == null)
		{
			return;
		}
		this.GetAbilityActivator(_actionType).RecieveBonusAmmo();
		if (withEffect)
		{
			ScreenFlash.VisualiseFlash(ScreenFlash.ScreenFlashType.BonusBlue);
		}
	}

	/// <summary>
	/// Only remote copies act on this. They replay the shot on their special shooter, which picks
	/// the weapon by index.
	/// </summary>
	public void RecieveShootRPC(int _weaponIndex, Quaternion _rot, Vector3 _pos)
	{
		Debug.Log("RecieveShootRPC");
		if (this.localPlayer)
		{
			return;
		}
		if (this.abilitySpecial != null)
		{
			this.abilitySpecial.ShootRemote(_weaponIndex, _rot, _pos);
		}
	}

	private void InitializeSuperShooter()
	{
		int specialAbilityId = PlayerPrefs.GetInt(ArmoryManager.specialAbilityPrefsKey);
		this.SpawnSpecialAbilityShooter(specialAbilityId);
		this.networkAgent.SendAbilityDataRPC(specialAbilityId);
	}

	/// <summary>
	/// The mount depends on the prefab's aiming type: Directional goes on the vertical weapon
	/// platform and every other type on the horizontal one. The instance sits at the platform
	/// origin and replaces abilitySpecial, so the Ultimate slot uses it from then on. The id comes
	/// in as a parameter rather than from prefs.
	/// </summary>
	public void SpawnSpecialAbilityShooter(int specialAbilityId)
	{
		Transform horizontalPlatform = GetComponent<ComponentFinder>().WeaponPlatformHorizontal();
		Transform verticalPlatform = GetComponent<ComponentFinder>().WeaponPlatformVertical();
		GameObject prefab = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.SpecialAbility, specialAbilityId).prefab;
		AbilityActivator.AimingType aimingType = prefab.GetComponent<AbilityActivator>().aimingType;
		Transform parentPlatform = null;
		switch (aimingType)
		{
		case AbilityActivator.AimingType.Simple:
			parentPlatform = horizontalPlatform;
			break;
		case AbilityActivator.AimingType.DirectionalSingle:
			parentPlatform = horizontalPlatform;
			break;
		case AbilityActivator.AimingType.Directional:
			parentPlatform = verticalPlatform;
			break;
		default:
			parentPlatform = horizontalPlatform;
			break;
		}
		GameObject shooterObject = UnityEngine.Object.Instantiate<GameObject>(prefab, parentPlatform);
		shooterObject.transform.localPosition = Vector3.zero;
		this.abilitySpecial = shooterObject.GetComponent<AbilityActivator>();
	}

	private void AssignButtons()
	{
		foreach (WeaponSpecialButtonHelper weaponSpecialButtonHelper in ObjectFinder.WeaponSpecialButtonHelpers())
		{
			this.GetAbilityActivator(weaponSpecialButtonHelper.actionType).AssignButton(weaponSpecialButtonHelper);
			weaponSpecialButtonHelper.EnableButton(true);
		}
	}

	/// <summary>
	/// This is the one mapping from action type to slot. Ultimate is the special ability, and any
	/// unlisted type yields null.
	/// </summary>
	private AbilityActivator GetAbilityActivator(ActionsController.ActionType _actionType)
	{
		switch (_actionType)
		{
		case ActionsController.ActionType.GrenadeThrow:
			return this.abilityGranade;
		case ActionsController.ActionType.Drone:
			return this.abilityDrone;
		case ActionsController.ActionType.Ultimate:
			return this.abilitySpecial;
		case ActionsController.ActionType.ClassAbility:
			return this.abilityClass;
		default:
			return null;
		}
	}

	private void FindComponents()
	{
		this.playerController = GetComponent<PlayerController>();
		this.networkAgent = GetComponent<NetworkAgent>();
	}

	/// <summary>
	/// Only the grenade, drone and special slots are saved and loaded. The class ability is left
	/// out.
	/// </summary>
	public void SaveData()
	{
		if (!this.localPlayer)
		{
			return;
		}
		if (this.abilityGranade != null)
		{
			this.abilityGranade.SaveData();
		}
		if (this.abilityDrone != null)
		{
			this.abilityDrone.SaveData();
		}
		if (this.abilitySpecial != null)
		{
			this.abilitySpecial.SaveData();
		}
	}

	public void LoadData()
	{
		if (!this.localPlayer)
		{
			return;
		}
		if (this.abilityGranade != null)
		{
			this.abilityGranade.LoadData();
		}
		if (this.abilityDrone != null)
		{
			this.abilityDrone.LoadData();
		}
		if (this.abilitySpecial != null)
		{
			this.abilitySpecial.LoadData();
		}
	}
}
