/*
 * Resolves prefabs by name in two ways: Get loads one from Resources, and Register gives
 * EngineHost a factory for each name that builds the object in code. Most factories add one
 * component to a new object and return that object. The larger ones also build child texts, images
 * and sliders and fill fields from Data: the scene loader's loading screen, the item stats with
 * their sprites and prefabs, the notification rows and the server row. Factories are passed as
 * delegates, so nothing is built until EngineHost calls them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// The Resources prefabs the code loads by name, and the prefabs that scenes hold references to.
public static class Prefabs
{
	/// <summary>
	/// Resources.Load returns null when no prefab exists at that path.
	/// </summary>
	public static GameObject Get(string path) { return Resources.Load<GameObject>(path); }

	public static void Register()
	{
		EngineHost.RegisterPrefab("SceneLoader", SceneLoader);
		// Each lambda adds the component under the given name and returns its object as the
		// prefab.
		EngineHost.RegisterPrefab("ObjectFinder", () => Build.Add<ObjectFinder>("ObjectFinder").gameObject);
		EngineHost.RegisterPrefab("CurrencyExpManager", () => Build.Add<CurrencyExpManager>("CurrencyExpManager").gameObject);
		EngineHost.RegisterPrefab("ItemsUnlocksContainer", () => Build.Add<ItemUnlocksData>("ItemsUnlocksContainer").gameObject);
		EngineHost.RegisterPrefab("ItemsStatsContainer", ItemsStatsContainer);
		EngineHost.RegisterPrefab("MissionDataContainer", MissionDataContainer);
		EngineHost.RegisterPrefab("LocalisationManager", () => Build.Add<LocalisationManager>("LocalisationManager").gameObject);
		EngineHost.RegisterPrefab("ScoreManager", () => Build.Add<ScoreManager>("ScoreManager").gameObject);
		EngineHost.RegisterPrefab("Test", () => Build.Add<SoundManager>("Test").gameObject);
		// A row for each kind of notification, labelled with its text's key.
		foreach (string label in new[] { "WaveText", "WaveBossText", "CrystalMinusText", "CrystalPlusText", "MissionCompleteText", "DataSavedText", "GPErrorText", "RedTeamText", "BlueTeamText", "BaseAttackText" })
			EngineHost.RegisterPrefab("Notification" + label, () => NotificationRow(label, label == "CrystalPlusText"));
		EngineHost.RegisterPrefab("NotificationNewLevel", NotificationNewLevel);
		EngineHost.RegisterPrefab("ServerRow", ServerRow);
		EngineHost.RegisterPrefab("FPSCounter", () => Build.Add<FPS>("FPSCounter").gameObject);
	}

	/// <summary>
	/// Builds the loader with every scene from Data and a loading screen of background, images,
	/// texts, a spinner and a bar.
	/// </summary>
	static GameObject SceneLoader()
	{
		SceneLoader loader = Build.Add<SceneLoader>("SceneLoader");
		loader.sceneData = Data.Scenes;
		loader.networkDnsConst = 1;
		Transform screen = Build.Rect("LoadingScreen", loader.transform);
		screen.gameObject.AddComponent<CanvasGroup>();
		loader.backgroundImage = Build.Image("Background", screen);
		loader.menuLoadingImage = Build.Image("MenuLoadingImage", screen);
		loader.sceneNameText = Build.Text("SceneNameText", screen);
		loader.gameModeText = Build.Text("GameModeText", screen);
		loader.loadingStatusText = Build.Text("LoadingStatusText", screen);
		Build.Rect("LoadingSpinner", screen).gameObject.AddComponent<LoadingAnimator>();
		loader.gameTitleText = Build.Text("GameTitleText", screen);
		Slider bar = Build.Add<Slider>("LoadingBar", screen);
		// The bar's range is 0 to 100.
		bar.maxValue = 100f;
		return loader.gameObject;
	}

	/// <summary>
	/// Fills each model array from Data.Items in place: six item categories get images, icons and a
	/// prefab name prefix, and eight mod categories get sprites and materials.
	/// </summary>
	static GameObject ItemsStatsContainer()
	{
		ItemsStatsContainer isc = Build.Add<ItemsStatsContainer>("ItemsStatsContainer");
		ItemsData items = Data.Items;
		isc.weaponsStatsModels = WithArt(items.weapons, "Weapon");
		isc.characterStatsModels = WithArt(items.characters, "Mech");
		isc.droneStatsModels = WithArt(items.drones, "Drone");
		isc.vehicleStatsModels = WithArt(items.vehicles, "Vehicle");
		isc.specialAbilitiesStatsModels = WithArt(items.abilities, "Ability");
		isc.grenadeStatsModels = WithArt(items.grenades, "Grenade");
		isc.weaponBarrelAttachmentTypes = WithArt(items.barrelAttachments);
		isc.weaponLaserSightTypes = WithArt(items.laserSights);
		isc.weaponTargetingSystemTypes = WithArt(items.targetingSystems);
		isc.weaponAmmoTypeTypes = WithArt(items.ammoTypes);
		isc.weaponMaterialTypes = WithArt(items.weaponMaterials);
		isc.characterMaterialTypes = WithArt(items.characterMaterials);
		isc.droneMaterialTypes = WithArt(items.droneMaterials);
		isc.vehicleMaterialTypes = WithArt(items.vehicleMaterials);
		return isc.gameObject;
	}

	// Blank art for each item; the prefab it spawns is the Resources prefab of that name, built on use.
	static ItemStatsModel[] WithArt(ItemStatsModel[] models, string prefab)
	{
		// Each model of the array is changed in place and the same array is returned; prefix
		// "Weapon" and id 3 give Get("Weapon3"), and the icon sprite is the model's name plus
		// "Icon".
		foreach (ItemStatsModel m in models)
		{
			m.image = Build.Sprite(m.name);
			m.icon = Build.Sprite(m.name + "Icon");
			m.prefab = Get(prefab + m.id);
			// Any custom materials are replaced by an empty array.
			m.customMaterials = new ModStatsModel[0];
		}
		return models;
	}

	static ModStatsModel[] WithArt(ModStatsModel[] mods)
	{
		foreach (ModStatsModel m in mods)
		{
			// Each mod gets a sprite and a new empty Material, both named after the mod.
			m.sprite = Build.Sprite(m.name);
			m.material = new Material { name = m.name };
		}
		return mods;
	}

	static GameObject MissionDataContainer()
	{
		MissionDataContainer mdc = Build.Add<MissionDataContainer>("MissionDataContainer");
		// The container gets the Data arrays themselves, not copies.
		mdc.missionDataSingleplayer = Data.Singleplayer;
		mdc.missionDataMultiplayer = Data.Multiplayer;
		return mdc.gameObject;
	}

	static GameObject NotificationRow(string label, bool addPlus)
	{
		NotificationPanelRow row = Build.Add<NotificationPanelRow>("NotificationRow");
		Build.Text(label, row.transform, "", true);
		// Every row is 400 by 40 and stays up for 4 seconds.
		row.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
		row.gameObject.AddComponent<CanvasGroup>();
		row.addPlus = addPlus;
		row.showTime = 4f;
		row.varText = Build.Text("Value", row.transform);
		return row.gameObject;
	}

	static GameObject ServerRow()
	{
		ServerListElementUI row = Build.Add<ServerListElementUI>("ServerRow");
		// Clicking a row highlights it through SetHighlighted(true).
		Button button = Build.AddButton(row.gameObject, () => row.SetHighlighted(true));
		// The background Image is read from the row's own object; GetComponent returns null if
		// that object carries none.
		row.backgroundImage = row.GetComponent<Image>();
		row.locakedCg = Build.Add<CanvasGroup>("Locked", row.transform);
		row.customRoomNameText = Build.Text("RoomName", row.transform);
		row.playersText = Build.Text("Players", row.transform);
		row.mapText = Build.Text("Map", row.transform);
		row.modeText = Build.Text("Mode", row.transform);
		row.difficultyText = Build.Text("Difficulty", row.transform);
		// Green while highlighted, white by default and red when inactive.
		row.highlightedColor = Color.green;
		row.baseColor = Color.white;
		row.inactiveColor = Color.red;
		return row.gameObject;
	}

	static GameObject NotificationNewLevel()
	{
		NotificationPanelNewLevel panel = Build.Add<NotificationPanelNewLevel>("NotificationNewLevel");
		panel.gameObject.AddComponent<RectTransform>();
		panel.gameObject.AddComponent<CanvasGroup>();
		// The new level panel stays up for 3 seconds, one less than the rows.
		panel.showTime = 3f;
		panel.varText = Build.Text("Value", panel.transform);
		return panel.gameObject;
	}
}
