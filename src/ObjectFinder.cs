using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Object finder.
/// </summary>
public class ObjectFinder : MonoBehaviour 
{


	/// <summary>
	/// The _instance.
	/// </summary>
	static ObjectFinder _instance;

	/// <summary>
	/// The game manager.
	/// </summary>
	private	GameManager gameManager;
	/// <summary>
	/// The menu manager.
	/// </summary>
	private	MenuManager menuManager;
    /// <summary>
    /// The user interface manager.
    /// </summary>
    private UIManager uiManager;
    /// <summary>
    /// The director.
    /// </summary>
    private Director director;
	/// <summary>
	/// The heal slider ui.
	/// </summary>
	private	HealthSlider healthSliderUi;
	/// <summary>
	/// The allie heal slider ui.
	/// </summary>
	private	HealthSlider allyBaseHealthSliderUi;
	/// <summary>
	/// The enemy heal slider ui.
	/// </summary>
	private	HealthSlider enemyBaseHealthSliderUi;
	/// <summary>
	/// The player spawner.
	/// </summary>
	private	PlayerSpawner playerSpawner;

	/// <summary>
	/// The multiplayer user interface manager.
	/// </summary>
	private	MultiplayerUIManager multiplayerUIManager;
	/// <summary>
	/// The main camera.
	/// </summary>
	private	Camera mainCamera;
	/// <summary>
	/// The armory manager.
	/// </summary>
	private	ArmoryManager armoryManager;
	/// <summary>
	/// The weapon special button helpers.
	/// </summary>
	private	WeaponSpecialButtonHelper[] weaponSpecialButtonHelpers;
	/// <summary>
	/// The weapon button helpers.
	/// </summary>
	private	WeaponButtonHelper[] weaponButtonHelpers;
	/// <summary>
	/// The weapon swipe manager.
	/// </summary>
	private	WeaponSwipeManager weaponSwipeManager;
	/// <summary>
	/// The buttons listener.
	/// </summary>
	private	ButtonsListener buttonsListener;

	/// <summary>
	/// The heal sliders.
	/// </summary>
	GameObject[] healthSliders;
	/// <summary>
	/// The heal slider go.
	/// </summary>
	GameObject healthSliderGo;
	/// <summary>
	/// The allie heal slider go.
	/// </summary>
	GameObject allyBaseHealthSliderGo;
	/// <summary>
	/// The enemy heal slider go.
	/// </summary>
	GameObject enemyBaseHealthSliderGo;
	/// <summary>
	/// The heal bar canvas transform.
	/// </summary>
	Transform healthBarCanvasTransform;
	/// <summary>
	/// The text canvas transform.
	/// </summary>
	Transform textCanvasTransform;
	/// <summary>
	/// The crystals text.
	/// </summary>
	Text crystalsText;
	/// <summary>
	/// The notifications manager.
	/// </summary>
	NotificationsManager notificationsManager;
	/// <summary>
	/// The orbital support button helper.
	/// </summary>
	OrbitalSupportButtonHelper orbitalSupportButtonHelper;
	/// <summary>
	/// The user interface game timers.
	/// </summary>
	UIGameTimers uiGameTimers;

	/// <summary>
	/// The game mode panel helper.
	/// </summary>
	GameModePanelHelper gameModePanelHelper;
	DynamicCrosshair dynamicCrosshair;
	VehicleButton vehicleButton;

	MusicManager musicManager;
	MyTouchPad touchPadLook;
	bool demoMode;


	/// <summary>
	/// Finds the elements.
	/// </summary>
	void FindElements()	{

		// True only in the scene named "menu".
		demoMode = SceneManager.GetActiveScene().name == "menu" ? true : false;

		if (uiGameTimers == null)	{
			uiGameTimers = FindObjectOfType<UIGameTimers>();
		}

		if (director == null)	{
			director = FindObjectOfType<Director>();
		}

		if (gameManager == null)	{
			gameManager = FindObjectOfType<GameManager>();
		}

		if (menuManager == null)	{
			menuManager = FindObjectOfType<MenuManager>();
		}

		if (multiplayerUIManager == null)	{
			multiplayerUIManager = FindObjectOfType<MultiplayerUIManager>();
		}

		if (buttonsListener == null)	{
			buttonsListener = FindObjectOfType<ButtonsListener>();
		}


		if (uiManager == null)	{
			uiManager = FindObjectOfType<UIManager>();
		}

		if (dynamicCrosshair == null)	{
			dynamicCrosshair = FindObjectOfType<DynamicCrosshair>();
		}

		if (vehicleButton == null)	{
			vehicleButton = FindObjectOfType<VehicleButton>();
		}

		// Skipped once all three sliders are found; the tagged array is cached, so objects tagged
		// later are never picked up.
		if (healthSliderUi == null || allyBaseHealthSliderUi == null || enemyBaseHealthSliderUi == null)	{
			if (healthSliders == null)	{
				healthSliders = GameObject.FindGameObjectsWithTag("HealthSlider");
			}
			for (int i = 0; i < healthSliders.Length; i++)	{
				if (healthSliders[i].name == "PlayerHealthSlider")	{
					healthSliderGo = healthSliders[i];
					if (healthSliderGo != null)	{
						healthSliderUi = healthSliderGo.GetComponent<HealthSlider>();
					}
				}	else if (healthSliders[i].name == "AllyBaseHealthSlider")	{
					allyBaseHealthSliderGo = healthSliders[i];
					if (allyBaseHealthSliderGo != null)	{
						allyBaseHealthSliderUi = allyBaseHealthSliderGo.GetComponent<HealthSlider>();
					}
					// Base sliders start hidden; GetAllyHealthSlidery and GetEnemyBaseHealthSlider
					// show them when asked for.
					allyBaseHealthSliderGo.SetActive(false);
				}	else if (healthSliders[i].name == "EnemyBaseHealthSlider")	{
					enemyBaseHealthSliderGo = healthSliders[i];
					if (enemyBaseHealthSliderGo != null)	{
						enemyBaseHealthSliderUi = enemyBaseHealthSliderGo.GetComponent<HealthSlider>();
					}
					enemyBaseHealthSliderGo.SetActive(false);
				}	else if (healthSliders[i].name == "HealthBarsCanvas")	{
					healthBarCanvasTransform = healthSliders[i].transform;
				}   else if (healthSliders[i].name == "TextCanvasPanel")    {
					textCanvasTransform = healthSliders[i].transform;
				}
			}
		}

		if (gameModePanelHelper == null)	{
			// The game mode panel is looked up only in the "lobby" scene and stays null elsewhere.
			if (SceneManager.GetActiveScene().name == "lobby")	{
				gameModePanelHelper = FindObjectOfType<GameModePanelHelper>();
			}
		}


		if (playerSpawner == null)	{
			playerSpawner = FindObjectOfType<PlayerSpawner>();
		}
		
		if (weaponSwipeManager == null)	{
			weaponSwipeManager = FindObjectOfType<WeaponSwipeManager>();
		}

		if (mainCamera == null)	{
			// Returns any Camera found, which need not be the one tagged MainCamera.
			mainCamera = FindObjectOfType<Camera>();
		}

		if (armoryManager == null)	{
			armoryManager = FindObjectOfType<ArmoryManager>();
		}

		if (notificationsManager == null)	{
			notificationsManager = FindObjectOfType<NotificationsManager>();
		}

		if (weaponSpecialButtonHelpers == null)	{
			weaponSpecialButtonHelpers = FindObjectsOfType(typeof(WeaponSpecialButtonHelper)) as WeaponSpecialButtonHelper[];
		}
		
		if (weaponButtonHelpers == null)	{
			weaponButtonHelpers = FindObjectsOfType(typeof(WeaponButtonHelper)) as WeaponButtonHelper[];
		}


		
		if (orbitalSupportButtonHelper == null)	{
			orbitalSupportButtonHelper = FindObjectOfType<OrbitalSupportButtonHelper>();		
		}

		if (musicManager == null)	{
			musicManager = FindObjectOfType<MusicManager>();		
		}

		if (touchPadLook == null)	{
			touchPadLook = FindObjectOfType<MyTouchPad>();		
		}

		if (crystalsText == null)	{
			// Matched by the exact object name "CrystalCoutText", spelling included.
			GameObject go = GameObject.Find("CrystalCoutText");
			if (go != null)	{
				crystalsText = go.GetComponent<Text>();
			}
		}
	}


	/// <summary>
	/// Gets the heal bar canvas transform.
	/// </summary>
	/// <returns>The heal bar canvas transform.</returns>
	public static Transform GetHealthBarCanvasTransform()	{
		// FindElements runs only when no instance exists yet; later getters return whatever the
		// first scan found, which may be null.
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.healthBarCanvasTransform;
	}

	public static Transform HealthBarCanvasTransform	{
		get	{
			if (_instance == null)	{
				instance.FindElements();
			}
			return _instance.healthBarCanvasTransform;
		}
	}

	public static VehicleButton GetVehicleButton()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.vehicleButton;
	}

	public static VehicleButton	VehicleButton	{
		get	{
			if (_instance == null)	{
				instance.FindElements();
			}
			return _instance.vehicleButton;
		}
	}

	public static MyTouchPad TouchPadLook	{
		get	{
			if (_instance == null)	{
				instance.FindElements();
			}
			return _instance.touchPadLook;
		}
	}

	/// <summary>
	/// Gets the text canvas transform.
	/// </summary>
	/// <returns>The text canvas transform.</returns>
	public static Transform GetTextCanvasTransform()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.textCanvasTransform;
	}
		
	public static DynamicCrosshair GetDynamiccCrosshair()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.dynamicCrosshair;
	}
	
	/// <summary>
	/// Gets the buttons listener.
	/// </summary>
	/// <returns>The buttons listener.</returns>
	public static ButtonsListener GetButtonsListener()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.buttonsListener;
	}

	/// <summary>
	/// Gets the weapon swipe manager.
	/// </summary>
	/// <returns>The weapon swipe manager.</returns>
	public static WeaponSwipeManager GetWeaponSwipeManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.weaponSwipeManager;
	}

	/// <summary>
	/// Gets the game mode panel helper.
	/// </summary>
	/// <returns>The game mode panel helper.</returns>
	public static GameModePanelHelper GetGameModePanelHelper()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.gameModePanelHelper;
	}

	/// <summary>
	/// Gets the user interface game timers.
	/// </summary>
	/// <returns>The user interface game timers.</returns>
	public static UIGameTimers GetUIGameTimers()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.uiGameTimers;
	}

	/// <summary>
	/// Gets the multiplayer user interface manager.
	/// </summary>
	/// <returns>The multiplayer user interface manager.</returns>
	public static MultiplayerUIManager GetMultiplayerUIManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.multiplayerUIManager;
	}

	/// <summary>
	/// Gets the demo mode.
	/// </summary>
	/// <returns>The demo mode.</returns>
	public static bool GetDemoMode()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.demoMode;
	}

	/// <summary>
	/// Gets the orbital support button helper.
	/// </summary>
	/// <returns>The orbital support button helper.
	/// </returns>
	public static OrbitalSupportButtonHelper GetOrbitalSupportButtonHelper()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.orbitalSupportButtonHelper;
	}

	/// <summary>
	/// Gets the director.
	/// </summary>
	/// <returns>The director.</returns>
	public static Director GetDirector()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		// Unlike the other getters, the director is searched again on every call while it is still
		// null.
		if (_instance.director == null)	{
			_instance.director = FindObjectOfType<Director>();
		}
		return _instance.director;
	}

	/// <summary>
	/// Gets the heal slider.
	/// </summary>
	/// <returns>The heal slider.</returns>
	public static HealthSlider GetHealthSlider()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.healthSliderUi;
	}

	/// <summary>
	/// Gets the ally base heal slider.
	/// </summary>
	/// <returns>The ally base heal slider.</returns>
	public static HealthSlider GetAllyHealthSlidery()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		// Showing the slider is a side effect of this getter; this throws if no
		// "AllyBaseHealthSlider" was found.
		_instance.allyBaseHealthSliderGo.SetActive(true);
		return _instance.allyBaseHealthSliderUi;
	}

	/// <summary>
	/// Gets the enemy base heal slider.
	/// </summary>
	/// <returns>The enemy base heal slider.</returns>
	public static HealthSlider GetEnemyBaseHealthSlider()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		// Showing the slider is a side effect; this throws if no "EnemyBaseHealthSlider" was
		// found.
		_instance.enemyBaseHealthSliderGo.SetActive(true);
		return _instance.enemyBaseHealthSliderUi;
	}

	/// <summary>
	/// Gets the game manager.
	/// </summary>
	/// <returns>The game manager.</returns>
	public static GameManager GetGameManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.gameManager;
	}

	/// <summary>
	/// Gets the menu manager.
	/// </summary>
	/// <returns>The menu manager.</returns>
	public static MenuManager GetMenuManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.menuManager;
	}

	/// <summary>
	/// Gets the user interface manager.
	/// </summary>
	/// <returns>The user interface manager.</returns>
	public static UIManager GetUIManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.uiManager;
	}

	/// <summary>
	/// Gets the player spawner.
	/// </summary>
	/// <returns>The player spawner.</returns>
	public static PlayerSpawner GetPlayerSpawner()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.playerSpawner;
	}

	/// <summary>
	/// Gets the camera.
	/// </summary>
	/// <returns>The camera.</returns>
	public static Camera GetCamera()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.mainCamera;
	}

	public static MusicManager MusicManager	{
		get	{
			if (_instance == null)	{
				instance.FindElements();
			}
			return _instance.musicManager;
		}
	}

	/// <summary>
	/// Gets the armory manager.
	/// </summary>
	/// <returns>The armory manager.</returns>
	public static ArmoryManager GetArmorymanager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.armoryManager;
	}

	/// <summary>
	/// Weapons the special button helpers.
	/// </summary>
	/// <returns>The special button helpers.</returns>
	public static WeaponSpecialButtonHelper[] WeaponSpecialButtonHelpers()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.weaponSpecialButtonHelpers;
	}

	/// <summary>
	/// Weapons the button helpers.
	/// </summary>
	/// <returns>The button helpers.</returns>
	public static WeaponButtonHelper[] WeaponButtonHelpers()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		return _instance.weaponButtonHelpers;
	}

	/// <summary>
	/// Crystals the count text.
	/// </summary>
	/// <returns>The count text.</returns>
	public static Text CrystalCountText()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		
		return _instance.crystalsText;
	}

	/// <summary>
	/// Notifications the manager.
	/// </summary>
	/// <returns>The manager.</returns>
	public static NotificationsManager NotificationsManager()	{
		if (_instance == null)	{
			instance.FindElements();
		}
		
		return _instance.notificationsManager;
	}

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ObjectFinder instance	{
		get	{
			if (_instance == null)	{
				_instance = (ObjectFinder) FindObjectOfType(typeof(ObjectFinder));
				if (_instance == null)	{					
					GameObject o = Instantiate(Resources.Load<GameObject>("ObjectFinder"));
					_instance = o.GetComponent<ObjectFinder>();
					// Not marked DontDestroyOnLoad, so it is destroyed with the scene and
					// OnDestroy clears the cache for a fresh scan.
					o.name = "(singleton) " + typeof(ObjectFinder).ToString();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Initialise this instance.
	/// </summary>
	public static void Initialise()	{
		if (_instance == null)	{
			instance.FindElements();
		}
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	public void OnDestroy()	{
		// Clearing the static reference makes the next access find or create an instance and
		// rescan the new scene.
		_instance = null;
	}

	
}
