/*
 * Base component for one ability slot: it holds ammo, runs the cooldown timer and drives the
 * slot's button, effects and sound. FindComponents runs from Start and decides whether this copy
 * is locally controlled. For energy-priced abilities it also starts an opening cooldown and
 * listens for kill-energy rewards. Subclasses call base.Fire to check the cooldown and spend ammo,
 * do the attack, then start RegenCor, which keeps cooldown true until cooldownTimePassed reaches
 * cooldownTime. AddEnergy, RecieveBonusAmmo and LoadData change that same timer or flag from
 * outside the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityActivator : MonoBehaviour
{
	/// <summary>
	/// Any value above zero makes the ability energy-dependent. In AddEnergy it is the amount of
	/// energy that fills one whole cooldown.
	/// </summary>
	public int energyPrice = 500;

	public ActionsController.ActionType actionType;

	/// <summary>
	/// A value of 999 means ammo is not counted: Fire spends none and the button text is never
	/// updated.
	/// </summary>
	public int startAmmo;

	public float regularCooldownTime;

	public float regenCooldownTime;

	public float activationTime = 0.5f;

	public float fireTime = 0.5f;

	public GameObject graphicsEffect;

	public GameObject aimingEffect;

	public AbilityActivator.AimingType aimingType;

	public float minDistance = 5f;

	public float maxDistance = 20f;

	/// <summary>
	/// -999 is shown as ∞ and 0 as -. RegenCor turns exactly 0 into 1 when the cooldown ends.
	/// </summary>
	[SerializeField]
	protected int ammo;

	[SerializeField]
	protected float cooldownTimePassed;

	protected AudioSource audioEffect;

	protected bool localControl;

	protected bool cooldown;

	protected bool isPlayer;

	protected bool energyDependent;

	protected float cooldownTime;

	protected int weaponSpecialNum;

	protected string ammoText;

	protected NetworkAgent networkAgent;

	protected PlayerController playerController;

	protected WeaponSpecialButtonHelper myButton;

	protected TargetingSystemEffect targetingSystemEffect;

	protected AbilityAimingEffect abilityAimingEffect;

	[Space(20f)]
	private bool notFirstFire;

	/// <summary>
	/// Remote copies always answer true, so these checks apply only under local control. For the
	/// local player, a running cooldown or a failing CheckReadyToFire also flashes an error on the
	/// button.
	/// </summary>
	public bool ReadyToFire
	{
		get
		{
			if (!this.localControl)
			{
				return true;
			}
			if (this.cooldown)
			{
				if (this.myButton != null)
				{
					this.myButton.VisualiseError();
				}
				return false;
			}
			if (!this.CheckReadyToFire())
			{
				if (this.myButton != null)
				{
					this.myButton.VisualiseError();
				}
				return false;
			}
			return true;
		}
	}

	private void Start()
	{
		this.FindComponents();
	}

	public virtual bool CheckReadyToFire()
	{
		return true;
	}

	/// <summary>
	/// Switching graphicsEffect off and then on restarts it even if it was still active. The aiming
	/// effect is shown only under local control.
	/// </summary>
	public virtual void StartAction()
	{
		if (this.graphicsEffect != null)
		{
			this.graphicsEffect.SetActive(false);
			this.graphicsEffect.SetActive(true);
		}
		if (this.localControl && this.aimingEffect != null)
		{
			this.aimingEffect.SetActive(true);
		}
		if (SettingsManager.enableSounds && this.audioEffect != null)
		{
			this.audioEffect.Play();
		}
	}

	public virtual void CancelAction()
	{
		if (this.graphicsEffect != null)
		{
			this.graphicsEffect.SetActive(false);
		}
		if (this.aimingEffect != null)
		{
			this.aimingEffect.SetActive(false);
		}
		if (SettingsManager.enableSounds && this.audioEffect != null)
		{
			this.audioEffect.Stop();
		}
	}

	public void DisableAimEffect()
	{
		if (this.graphicsEffect != null)
		{
			this.graphicsEffect.SetActive(false);
		}
		if (this.aimingEffect != null)
		{
			this.aimingEffect.SetActive(false);
		}
		if (SettingsManager.enableSounds && this.audioEffect != null)
		{
			this.audioEffect.Stop();
		}
	}

	/// <summary>
	/// This does not set cooldown itself; subclasses check it again after calling base.Fire and
	/// then start RegenCor. An inactive object neither spends ammo nor marks the first fire.
	/// </summary>
	public virtual void Fire()
	{
		if (this.cooldown)
		{
			if (this.myButton != null)
			{
				this.myButton.VisualiseError();
			}
			return;
		}
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (this.startAmmo < 999 && this.localControl)
		{
			this.ammo--;
			this.UpdateButtonText();
		}
		this.notFirstFire = true;
	}

	/// <summary>
	/// Turns a kill reward into cooldown progress. Example: 100 energy at price 500 on a 30 s
	/// cooldown adds 0.2 × 30 = 6 s to cooldownTimePassed, which the running RegenCor reads on its
	/// next frame. After the first shot, rewards are dropped until a twentieth of the cooldown (1.5
	/// s here) has passed.
	/// </summary>
	protected virtual void AddEnergy(int _plusEnergy)
	{
		if (!this.energyDependent)
		{
			return;
		}
		if (this.notFirstFire && this.cooldownTimePassed < this.cooldownTime / 20f)
		{
			return;
		}
		float energyTime = (float)_plusEnergy / this.energyPrice * this.cooldownTime;
		this.cooldownTimePassed += energyTime;
	}

	protected virtual void ResetEnergy()
	{
		if (this.myButton != null)
		{
			this.myButton.RefullCooldown();
		}
		this.cooldown = true;
	}

	public virtual void ShootRemote(int id, Quaternion _rot, Vector3 _pos)
	{
	}

	/// <summary>
	/// The keys include the action type's integer value, so each slot saves separately. A key that
	/// was never saved reads back as 0, giving no ammo and no resumed cooldown.
	/// </summary>
	public void SaveData()
	{
		PlayerPrefs.SetInt("WeapSpecAmmo" + (int)this.actionType, this.ammo);
		PlayerPrefs.SetFloat("WeapSpecCD" + (int)this.actionType, this.cooldownTimePassed);
		PlayerPrefs.Save();
	}

	public void LoadData()
	{
		this.ammo = PlayerPrefs.GetInt("WeapSpecAmmo" + (int)this.actionType);
		this.cooldownTimePassed = PlayerPrefs.GetFloat("WeapSpecCD" + (int)this.actionType);
		// A saved partial cooldown resumes from its elapsed time instead of restarting.
		if (this.cooldownTimePassed > 0f)
		{
			StartCoroutine(this.RegenCor(this.cooldownTimePassed));
		}
	}

	protected void UpdateButtonText()
	{
		if (this.startAmmo == 999)
		{
			return;
		}
		if (this.myButton != null)
		{
			this.myButton.SetText(this.GetButtonText());
		}
	}

	/// <summary>
	/// With no ammo left, regenCooldownTime sets the length; otherwise regularCooldownTime does. A
	/// start time past the length is clamped to it. The button shows the remaining fraction, so 2.5
	/// s into a 10 s cooldown shows 0.75. A length of 0 skips the loop, and the ability is ready at
	/// once.
	/// </summary>
	protected IEnumerator RegenCor(float startCdTime)
	{
		this.cooldown = true;
		this.cooldownTimePassed = startCdTime;
		if (this.ammo <= 0)
		{
			this.cooldownTime = this.regenCooldownTime;
		}
		else
		{
			this.cooldownTime = this.regularCooldownTime;
		}
		if (this.cooldownTimePassed > this.cooldownTime)
		{
			this.cooldownTimePassed = this.cooldownTime;
		}
		while (this.cooldownTimePassed < this.cooldownTime)
		{
			this.cooldownTimePassed += Time.deltaTime;
			// An activator with no button of its own, a bot's, shows nothing.
			if (this.myButton != null)
			{
				this.myButton.VisualiseCooldown(1f - this.cooldownTimePassed / this.cooldownTime);
			}
			yield return null;
		}
		if (this.myButton != null)
		{
			this.myButton.VisualiseCooldown(0f);
		}
		if (this.ammo == 0)
		{
			this.ammo = 1;
		}
		this.cooldownTimePassed = 0f;
		this.UpdateButtonText();
		this.cooldown = false;
	}

	/// <summary>
	/// A bonus round ends a running cooldown at once by stopping every coroutine on this component,
	/// RegenCor included.
	/// </summary>
	public void RecieveBonusAmmo()
	{
		this.ammo++;
		this.UpdateButtonText();
		if (this.cooldown)
		{
			StopAllCoroutines();
			this.myButton.ResetCooldown();
			this.cooldown = false;
		}
	}

	protected string GetButtonText()
	{
		if (this.ammo != 0)
		{
			if (this.ammo != -999)
			{
				this.ammoText = this.ammo.ToString();
			}
			else
			{
				this.ammoText = "∞";
			}
		}
		else
		{
			this.ammoText = "-";
		}
		return this.ammoText;
	}

	/// <summary>
	/// Energy-dependent abilities start with a full cooldown display and cannot fire until RegenCor
	/// finishes. The icon follows the armory choice saved for the button's action type. The class
	/// ability uses the character's icon instead of its image.
	/// </summary>
	public void AssignButton(WeaponSpecialButtonHelper _wsbh)
	{
		this.myButton = _wsbh;
		this.UpdateButtonText();
		if (this.energyDependent)
		{
			this.myButton.RefullCooldown();
			this.cooldown = true;
		}
		else
		{
			this.myButton.ResetCooldown();
		}
		Sprite itemImage = null;
		int id = 0;
		switch (_wsbh.actionType)
		{
		case ActionsController.ActionType.GrenadeThrow:
		{
			id = PlayerPrefs.GetInt(ArmoryManager.grenadePrefsKey, 0);
			itemImage = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Grenade, id).image;
			break;
		}
		case ActionsController.ActionType.Drone:
		{
			id = PlayerPrefs.GetInt(ArmoryManager.supportPrefsKey, 0);
			itemImage = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Drone, id).image;
			break;
		}
		case ActionsController.ActionType.Ultimate:
		{
			id = PlayerPrefs.GetInt(ArmoryManager.specialAbilityPrefsKey, 0);
			itemImage = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.SpecialAbility, id).image;
			break;
		}
		case ActionsController.ActionType.ClassAbility:
		{
			id = PlayerPrefs.GetInt(ArmoryManager.characterPrefsKey, 0);
			itemImage = ItemsStatsContainer.GetItemStats(ItemUnlocksData.ItemType.Character, id).icon;
			break;
		}
		}
		this.myButton.SetItemImage(itemImage);
	}

	/// <summary>
	/// Runs from Start, so ammo and localControl are not set before then. A player with no
	/// NetworkAgent counts as locally controlled. Only the agent whose PlayerId matches the
	/// spawner's subscribes to kill energy. The opening cooldown runs for any local, non-demo,
	/// energy-priced ability.
	/// </summary>
	protected virtual void FindComponents()
	{
		this.ammo = this.startAmmo;
		this.UpdateButtonText();
		this.playerController = GetComponentInParent<PlayerController>();
		if (this.playerController != null)
		{
			this.networkAgent = this.playerController.transform.GetComponent<NetworkAgent>();
			if (this.playerController.gameObject == PlayerSpawner.myActivePlayer)
			{
				this.isPlayer = true;
			}
		}
		if (this.graphicsEffect != null)
		{
			this.targetingSystemEffect = this.graphicsEffect.GetComponent<TargetingSystemEffect>();
			if (this.targetingSystemEffect != null)
			{
				this.targetingSystemEffect.totalLifeTime = this.activationTime;
			}
		}
		if (this.networkAgent != null)
		{
			this.localControl = this.networkAgent.LocalControl;
		}
		else
		{
			this.localControl = true;
		}
		this.energyDependent = (this.energyPrice > 0f);
		bool demoMode = ObjectFinder.GetDemoMode();
		if (this.localControl && !demoMode && this.energyDependent)
		{
			if (this.networkAgent != null && this.networkAgent.PlayerId == PlayerSpawner.PlayerId)
			{
				NetworkAgent.OnSendKillEnergyReward += this.AddEnergy;
			}
			StartCoroutine(this.RegenCor(0f));
		}
		if (this.aimingEffect != null)
		{
			this.aimingEffect.SetActive(false);
			if (this.localControl)
			{
				// Only DirectionalSingle abilities use the ground marker. It is moved under the
				// player's horizontal look control and given the camera's parent, the distance
				// range, and activationTime as its lifetime.
				if (this.localControl && this.aimingType == AbilityActivator.AimingType.DirectionalSingle)
				{
					this.abilityAimingEffect = this.aimingEffect.GetComponent<AbilityAimingEffect>();
					if (this.abilityAimingEffect != null)
					{
						Transform lookControlHorizontal = this.playerController.GetComponent<ComponentFinder>().LookControlHorizontal;
						Transform parent = this.playerController.GetComponent<ComponentFinder>().CameraPosition().parent;
						this.abilityAimingEffect.transform.SetParent(lookControlHorizontal);
						this.abilityAimingEffect.InitializeAimingEffect(this.playerController, parent, this.minDistance, this.maxDistance, this.activationTime);
					}
				}
			}
		}
	}

	/// <summary>
	/// Stopping coroutines freezes a cooldown partway with cooldown still true. The unsubscribe
	/// means a disabled activator no longer gains energy.
	/// </summary>
	private void OnDisable()
	{
		StopAllCoroutines();
		NetworkAgent.OnSendKillEnergyReward -= this.AddEnergy;
		if (this.localControl && this.myButton != null)
		{
			this.myButton.EnableButton(false);
		}
	}

	public enum AimingType
	{
		Simple,
		DirectionalSingle,
		Directional
	}
}
