/*
 * Registers builders for the boot and menu scenes with EngineHost under their names. The boot
 * builder adds only the scene loader, the id generator and the splash screen. The menu builder
 * adds an EventSystem, the camera and the music first. It then creates MenuManager and builds
 * every screen as a child of it. Each screen is a UIScreen with its type set, or an inactive
 * UISingleScreenBase, and its buttons call MenuManager or helper methods. Order matters here: the
 * purchases step finds MenuSupportUI by name, so it has to run after SupportScreen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The boot scene and the "menu" scene: the objects, components and inspector fields that their
// code reads, the children it looks up by name or tag, and blank art.
public static class MenuScene
{
	public static void Register()
	{
		// These names are the keys that EngineHost registers each builder under.
		EngineHost.RegisterScene("boot", BuildBoot);
		EngineHost.RegisterScene("menu", BuildMenu);
	}

	// The boot scene: the scene loader's start, the splash screen and the player's id.
	static void BuildBoot()
	{
		// The loader and the id generator share one object.
		Build.Add<AutoSceneLoader>("AutoSceneLoader").gameObject.AddComponent<UserIdGenerator>();
		Build.Add<SplashScreenVisualisation>("Splash").gameObject.AddComponent<CanvasGroup>();
	}

	static void BuildMenu()
	{
		Build.Add<EventSystem>("EventSystem");
		// Every value of the enum gets a camera position, spaced 2 units apart along x from
		// (0,2,-6).
		MenuParts.Camera(new Vector3(0f, 2f, -6f), (CameraStaticPosition.CameraPosType[])Enum.GetValues(typeof(CameraStaticPosition.CameraPosType)));
		MusicManager();

		MenuManager menu = Build.Add<MenuManager>("MenuManager");
		menu.gameObject.AddComponent<AudioSource>();
		menu.backButton = Build.Button("BackButton", menu.transform, menu.GoBack).gameObject;
		// The true argument tags the text TranslatableText.
		Build.Text("BackText", menu.backButton.transform, "", true);

		TopBar(menu);
		MainScreen(menu);
		LevelSelectScreen(menu);
		ArmoryScreen(menu);
		SupportScreen(menu);
		SettingsScreen(menu);
		MultiplayerScreen.Build(menu);
		// overlayScreen is set on the returned screen; no other screen in this scene sets it.
		Screen<UIScreenSimple>(menu, "GameNoAdUI", UIScreen.UIScreenType.GameNoAdUI).overlayScreen = true;

		// Each single screen starts inactive and carries its own text and a CloseButton that calls
		// GoBack.
		menu.getCrystalsScreen = SingleScreen(menu, "GetCrystalsScreen", "GetCrystalsText");
		// This is the first of two WatchVideoButton objects; the second is on MenuSupportUI. A
		// command can tell them apart with a path such as "GetCrystalsScreen/WatchVideoButton" or
		// with an index.
		Build.Button("WatchVideoButton", menu.getCrystalsScreen.transform, () => menu.ShowAd("rewarded"));
		menu.playerStatsScreen = SingleScreen(menu, "PlayerStatsScreen", "PlayerStatsText");
		menu.loginGooglePlayScreen = SingleScreen(menu, "LoginGooglePlayScreen", "LoginText");
		Build.Button("SignInButton", menu.loginGooglePlayScreen.transform, () => GooglePGSHelper.GPsignIn(true));
		menu.disconnectedNotificationScreen = SingleScreen(menu, "DisconnectedScreen", "DisconnectedText");
		menu.disconnectedPingNotificationScreen = SingleScreen(menu, "DisconnectedPingScreen", "DisconnectedPingText");

		GDPR(menu.transform);
		MenuParts.Notifications(menu.transform);
		Build.Add<MenuCreator>("MenuCreator").menuPrefab = Prefabs.Get("FPSCounter");
		AdManager ads = Build.Add<AdManager>("AdManager");
		// PurchasesManager finds MenuSupportUI through GameObject.Find, which returns only active
		// objects. That screen must therefore already exist and still be active at this point.
		PurchasesManager(ads.transform);
	}

	public static void MusicManager()
	{
		MusicManager music = Build.Add<MusicManager>("MusicManager");
		music.regularMusic = Build.Add<AudioSource>("RegularMusic", music.transform);
		music.intenceMusic = Build.Add<AudioSource>("IntenceMusic", music.transform);
	}

	/// <summary>
	/// The screenType set here is what Commands.Show prints for an active screen.
	/// </summary>
	static T Screen<T>(MenuManager menu, string name, UIScreen.UIScreenType type) where T : UIScreen
	{
		T screen = Build.Add<T>(name, menu.transform);
		screen.screenType = type;
		return screen;
	}

	static UISingleScreenBase SingleScreen(MenuManager menu, string name, string textKey)
	{
		// The false argument creates the screen inactive.
		UISingleScreenBase screen = Build.Add<UISingleScreenBase>(name, menu.transform, false);
		screen.gameObject.AddComponent<CanvasGroup>();
		Build.Text(textKey, screen.transform, "", true);
		Build.Button("CloseButton", screen.transform, menu.GoBack);
		return screen;
	}

	static void ModeButton(Transform parent, string name, UIScreen.UIScreenType type)
	{
		// With onClick null, AddButton adds no listener, so pressing the button does only what
		// ChangeModeButton does with uiType.
		Build.Button(name, parent, null).gameObject.AddComponent<ChangeModeButton>().uiType = type;
	}

	static void MainScreen(MenuManager menu)
	{
		UIScreenSimple main = Screen<UIScreenSimple>(menu, "MenuMainUI", UIScreen.UIScreenType.MenuMainUI);
		// Only the main screen sets defaultAfterActivation.
		main.defaultAfterActivation = true;
		ModeButton(main.transform, "PlayButton", UIScreen.UIScreenType.MenuLevelSelectUI);
		ModeButton(main.transform, "ArmoryButton", UIScreen.UIScreenType.MenuArmoryUI);
		ModeButton(main.transform, "SupportButton", UIScreen.UIScreenType.MenuSupportUI);
		ModeButton(main.transform, "SettingsButton", UIScreen.UIScreenType.MenuSettingsUI);
		ModeButton(main.transform, "MultiplayerButton", UIScreen.UIScreenType.MenuMultiplayerUI);
		Build.Button("GetCrystalsButton", main.transform, menu.ShowGetCrystalsScreen);
		Build.Button("PlayerStatsButton", main.transform, menu.ShowPlayerStatsScreen);
		Build.Button("LeaderboardButton", main.transform, menu.ShowLeaderboard);
		Build.Button("CloudSaveButton", main.transform, menu.SaveGameInCloud);
		Build.Button("RateButton", main.transform, menu.Rate);
		Build.Button("MoreGamesButton", main.transform, menu.MoreGames);
		Build.Button("ShareButton", main.transform, menu.Share);
		Build.Button("ExitButton", main.transform, menu.exit);
		Build.Add<Text>("VersionText", main.transform).gameObject.AddComponent<VersionVisualizer>();
		// ButtonsListener is created before the GP buttons because their method groups need this
		// instance.
		ButtonsListener buttons = Build.Add<ButtonsListener>("ButtonsListener", main.transform);
		Build.Button("GPSaveButton", main.transform, buttons.SaveGame);
		Build.Button("GPLoadButton", main.transform, buttons.LoadGame);
		Build.Button("GPSyncButton", main.transform, buttons.Synchronise);
		PGSButtonManager pgs = Build.Add<PGSButtonManager>("PGSButtons", main.transform);
		// Because GPsignIn takes an argument, it is wrapped in a lambda.
		// AddComponent<RectTransform> turns the object's Transform into the RectTransform that
		// these fields hold.
		pgs.signInButton = Build.Button("GPSignInButton", pgs.transform, () => buttons.GPsignIn(true)).gameObject.AddComponent<RectTransform>();
		pgs.signOutButton = Build.Button("GPSignOutButton", pgs.transform, buttons.GPsignOut).gameObject.AddComponent<RectTransform>();
	}

	// Always shown above the screens: crystals, player name and experience.
	static void TopBar(MenuManager menu)
	{
		Transform top = Build.Rect("TopBar", menu.transform);
		// The crystal count starts at "0" and is not tagged for translation.
		Build.Text("CrystalCoutText", top, "0");
		Build.Add<Text>("PlayerName", top).gameObject.AddComponent<PlayerNameHandler>();

		ExperienceVisualizer exp = Build.Add<ExperienceVisualizer>("ExperienceVisualizer", top);
		exp.rankSprites = new Sprite[40];
		// This makes 40 sprites, named Rank0 through Rank39.
		for (int i = 0; i < exp.rankSprites.Length; i++) exp.rankSprites[i] = Build.Sprite("Rank" + i);
		exp.rankImage = Build.Image("RankImage", exp.transform);
		exp.expSlider = Build.Add<Slider>("ExpSlider", exp.transform);
		exp.xpText = Build.Text("XpText", exp.transform);
		exp.levelText = Build.Text("LevelText", exp.transform);
		// ExpBonusText is nested one level deeper, so its path ends in ExpBonus/ExpBonusText.
		Transform bonus = Build.Object("ExpBonus", exp.transform).transform;
		exp.expBonusText = Build.Text("ExpBonusText", bonus);
		// The lambda reads ButtonsListener.instance at click time, not now. That matters because
		// TopBar runs before MainScreen creates a ButtonsListener.
		Build.Button("AddWxpButton", exp.transform, () => ButtonsListener.instance.AddWxp());
	}

	static void LevelSelectScreen(MenuManager menu)
	{
		UIScreenSimple screen = Screen<UIScreenSimple>(menu, "MenuLevelSelectUI", UIScreen.UIScreenType.MenuLevelSelectUI);
		MissionsManager missions = Build.Add<MissionsManager>("MissionsManager", screen.transform);
		missions.mapRectTransform = Build.Rect("Map", missions.transform);
		missions.markerRectTransform = Build.Rect("Marker", missions.transform);
		missions.startMissionButton = Build.Button("StartMissionButton", missions.transform, missions.LeadLevel).gameObject;
		// The list rows and the map buttons share one array, so row i and LevelButton i always
		// describe the same mission.
		MissionData[] data = Data.Singleplayer;
		// The missions' list beside the map: its panel, a frame that carries the centre, slides to the
		// row nearest it, or to the row the arrows step to.
		SimpleScrollSnap list = Build.Add<SimpleScrollSnap>("MissionList", missions.transform);
		list.panel = Build.Rect("ListPanel", list.transform);
		list.center = Build.Rect("ListCenter", list.panel);
		// The rows are children of the list, not of ListPanel. They sit 100 units apart downward,
		// so Row2 is at y = -200.
		list.elements = new GameObject[data.Length];
		// GoToElement steps by -1 for up and +1 for down.
		Build.Button("ListUpButton", list.transform, () => list.GoToElement(-1));
		Build.Button("ListDownButton", list.transform, () => list.GoToElement(1));
		for (int i = 0; i < data.Length; i++)
		{
			list.elements[i] = Build.Rect("Row" + i, list.transform).gameObject;
			list.elements[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -100f * i);
			Build.Text("RowName", list.elements[i].transform, data[i].missionName, true);
		}
		for (int i = 0; i < data.Length; i++)
		{
			LevelButton button = Build.Add<LevelButton>("LevelButton" + i, missions.transform);
			// AddButton puts a Button and an Image on the LevelButton's own object, so tapping it
			// calls SelectMission.
			Build.AddButton(button.gameObject, button.SelectMission);
			button.missionData = data[i];
			button.mapCoordsTransform = Build.Rect("MapCoords", button.transform);
			// On the map, x grows by 100 per mission and y alternates between 0 and 60. For
			// example, mission 3 is at (300, 60).
			button.mapCoordsTransform.localPosition = new Vector3(100f * i, 60f * (i % 2), 0f);
			// Selected starts hidden and Locked starts shown.
			button.selectedMark = Build.Object("Selected", button.transform, false);
			button.lockedMark = Build.Object("Locked", button.transform);
			// This text object is named after the mission and holds no text, unlike RowName.
			Build.Text(data[i].missionName, button.transform, "", true);
		}
	}

	static void SupportScreen(MenuManager menu)
	{
		UIScreenSimple screen = Screen<UIScreenSimple>(menu, "MenuSupportUI", UIScreen.UIScreenType.MenuSupportUI);
		Build.Button("WatchVideoButton", screen.transform, () => menu.ShowAd("rewarded"));
		// The loading cover is a sibling of AdLoadingPanel on the support screen, not a child of
		// it.
		Build.Add<AdLoadingPanel>("AdLoadingPanel", screen.transform).loadingPanel = Build.Object("LoadingCover", screen.transform);
	}

	static void PurchasesManager(Transform parent)
	{
		CompleteProject.PurchasesManager purchases = Build.Add<CompleteProject.PurchasesManager>("PurchasesManager", parent);
		Transform support = GameObject.Find("MenuSupportUI").transform;
		// Each lambda captures its own foreach variable, so every buy button buys the product it
		// was built for.
		foreach (string product in new[] { "com.cyteno.tpsgame.50gold", "com.cyteno.tpsgame.120gold", "com.cyteno.tpsgame.250gold" })
		{
			Button buy = Build.Button("Buy_" + product, support, () => purchases.BuyProduct(product));
			// Each price text knows its product id and the purchases manager's object.
			PriceHelper price = Build.Add<Text>("Price", buy.transform).gameObject.AddComponent<PriceHelper>();
			price.PurchaseManager = purchases.gameObject;
			price.productId = product;
		}
	}

	static void SettingsScreen(MenuManager menu)
	{
		UIScreenSettings screen = Screen<UIScreenSettings>(menu, "MenuSettingsUI", UIScreen.UIScreenType.MenuSettingsUI);
		screen.gpPanel = Build.Object("GPPanel", screen.transform);
		// The sign-in and signed-in panels are both children of GPPanel.
		screen.gpSignInPanel = Build.Rect("GPSignInPanel", screen.gpPanel.transform).gameObject;
		screen.gpSignedInPanel = Build.Rect("GPSignedInPanel", screen.gpPanel.transform).gameObject;
		Build.Button("GPSignInButton", screen.gpSignInPanel.transform, () => GooglePGSHelper.GPsignIn(true));
		Build.Button("GPSignOutButton", screen.gpSignedInPanel.transform, GooglePGSHelper.GPsignOut);
		Build.Button("SaveButton", screen.gpSignedInPanel.transform, GooglePGSHelper.CloudSave);
		Build.Button("LoadButton", screen.gpSignedInPanel.transform, GooglePGSHelper.CloudLoad);
		InputField nameInput = Build.Add<InputField>("PlayerNameInput", screen.transform);
		// The PlayerNameHandler sits on the input field's own object. The "set" command ends the
		// edit with EndEdit, which raises onEndEdit and so calls SetPlayerName.
		nameInput.onEndEdit.AddListener(nameInput.gameObject.AddComponent<PlayerNameHandler>().SetPlayerName);
		Build.Button("GDPRButton", screen.transform, GDPRmanager.ShowGDPRConcentDialog);

		// The settings controls are children of MenuSettingsUI, so their paths start from that
		// screen.
		MenuParts.Settings(screen.transform);
	}

	static void GDPR(Transform parent)
	{
		GDPRmanager gdpr = Build.Add<GDPRmanager>("GDPRmanager", parent);
		// Both consent screens start inactive, each with its own CanvasGroup and text.
		gdpr.GDPRconsentMain = Build.Add<UISingleScreenBase>("GDPRconsentMain", gdpr.transform, false);
		gdpr.GDPRconsentMain.gameObject.AddComponent<CanvasGroup>();
		Build.Text("GDPRText", gdpr.GDPRconsentMain.transform, "", true);
		Build.Button("YesButton", gdpr.GDPRconsentMain.transform, gdpr.GDPRaccepted);
		Build.Button("NoButton", gdpr.GDPRconsentMain.transform, gdpr.GDPRdeclined);
		gdpr.GDPRconsentYes = Build.Add<UISingleScreenBase>("GDPRconsentYes", gdpr.transform, false);
		gdpr.GDPRconsentYes.gameObject.AddComponent<CanvasGroup>();
		Build.Text("YesText", gdpr.GDPRconsentYes.transform, "", true);
		// OK deactivates its own screen directly, unlike the single screens, which go back through
		// GoBack.
		Build.Button("OkButton", gdpr.GDPRconsentYes.transform, gdpr.GDPRconsentYes.DeactivateScreen);
	}

	static void ArmoryScreen(MenuManager menu)
	{
		UIScreenSimple screen = Screen<UIScreenSimple>(menu, "MenuArmoryUI", UIScreen.UIScreenType.MenuArmoryUI);
		// The armory's contents are built by Armory.Build under this screen.
		Armory.Build(screen.transform);
	}
}
