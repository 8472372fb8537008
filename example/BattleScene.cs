/*
 * Builds every battle scene from code: Register hands the Build method to EngineHost under each
 * scene name from Data.Scenes except "menu", and Build then creates the world, the PlayerSpawner
 * and the GameManager with all its screens. The world goes first (event system, camera, music,
 * spawn points, weather, props, ground), and the UI hangs under the GameManager's transform
 * through the Screen helper. Several steps find earlier objects by name or by component, so the
 * call order in Build matters. Hud aims its objective marker at BaseSpawnPos2 and its compass at
 * an object named Main Camera. RespawnScreen looks up the UIGameTimers that Hud made, and the
 * pause buttons find GamePauseUI.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The battle scenes the scene list names: GameManager with its screens and HUD, PlayerSpawner with
// its directors, the spawn points looked up by name or tag, weather and music.
public static class BattleScene
{
	/// <summary>
	/// Every entry gets the same Build delegate, so all battle maps share one layout and differ
	/// only through checks on the active scene's name, as in Weather.
	/// </summary>
	public static void Register()
	{
		foreach (SceneData scene in Data.Scenes)
			if (scene.sceneName != "menu") EngineHost.RegisterScene(scene.sceneName, Build);
	}

	/// <summary>
	/// The delegate Register passes to EngineHost; each helper below adds its objects and wires
	/// their fields in one pass.
	/// </summary>
	static void Build()
	{
		// Inside BattleScene the simple name Build means this method, so the builder class has to
		// be reached as global::Build.
		global::Build.Add<EventSystem>("EventSystem");
		// The camera is placed at (0, 20, -20) and given three position types: a centre one and
		// one for each team.
		MenuParts.Camera(new Vector3(0f, 20f, -20f), CameraStaticPosition.CameraPosType.DefaultCenter, CameraStaticPosition.CameraPosType.DefaultTeam1, CameraStaticPosition.CameraPosType.DefaultTeam2);
		MenuScene.MusicManager();
		// Points must run before Hud: the HUD's objective marker finds BaseSpawnPos2 with
		// GameObject.Find, which returns null when no active object has that name, and reading its
		// transform would then throw.
		Points();
		Weather();
		Props();
		GameObject ground = global::Build.Object("Ground");
		// The ground box is 200 units square and 1 high; centred at y = -0.5, its top face lies at
		// -0.5 + 0.5 = 0, the height of every spawn point.
		ground.AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
		ground.transform.position = new Vector3(0f, -0.5f, 0f);

		// The spawner starts first: the teams are dealt before the respawn screen shows.
		PlayerSpawner spawner = global::Build.Add<PlayerSpawner>("PlayerSpawner");
		// PhotonView is Photon's per-object network component, added here beside the spawner on
		// the same object.
		spawner.gameObject.AddComponent<PhotonView>();
		// Six director prefabs are fetched by name, one for each mode field on the spawner.
		spawner.directorDemo = Prefabs.Get("DirectorDemo");
		spawner.directorSurvive = Prefabs.Get("DirectorSurvive");
		spawner.directorDefence = Prefabs.Get("DirectorDefence");
		spawner.directorDeathmatch = Prefabs.Get("DirectorDeathmatch");
		spawner.directorAssault = Prefabs.Get("DirectorAssault");
		spawner.directorTraining = Prefabs.Get("DirectorTraining");
		GameManager game = global::Build.Add<GameManager>("GameManager");
		game.bonusSource = game.gameObject.AddComponent<AudioSource>();
		game.timerPanel = global::Build.Object("TimerPanel", game.transform, false);
		global::Build.Text("TimerText", game.timerPanel.transform);
		game.settingsScreen = SettingsScreen(game.transform);

		// Hud must come before RespawnScreen, which reaches the HUD's UIGameTimers through
		// GetComponentInChildren; called earlier, that lookup would return null.
		Hud(game);
		RespawnScreen(game);
		// Screen returns the exact screen type, so the pause screen's own field can be set on the
		// result in the same statement.
		Screen<UIScreenPause>(game, "GamePauseUI", UIScreen.UIScreenType.GamePauseUI).forcedTimeScale = 0f;
		// The pause screen's title, active from the start so that it is translated; its timer shows it
		// again half a second after the screen opens, if it was hidden.
		global::Build.Add<EnablePause>("PauseTextTimer", GameObject.Find("GamePauseUI").transform).target = global::Build.Text("PauseText", GameObject.Find("GamePauseUI").transform, "", true).gameObject;
		// Resume asks the GameManager to switch back to the main game screen.
		global::Build.Button("ResumeButton", GameObject.Find("GamePauseUI").transform, () => game.ChangeMode(UIScreen.UIScreenType.GameMainUI));
		global::Build.Button("SettingsButton", GameObject.Find("GamePauseUI").transform, () => game.ShowSettingsScreen(true));
		// Exit passes game.exit itself as the click handler, as the game over screen does too.
		global::Build.Button("ExitButton", GameObject.Find("GamePauseUI").transform, game.exit);
		GameOverScreen(game);
		UIScreenMissionComplete complete = Screen<UIScreenMissionComplete>(game, "GameMissionCompleteUI", UIScreen.UIScreenType.GameMissionCompleteUI);
		// The mission complete screen gets one text for the unlock bonus.
		complete.unlockBonusText = global::Build.Text("UnlockBonusText", complete.transform);
		TutorialScreen(game);

	}

	// The spawn points: the player's, the bases' and the Respawn-tagged ones round the map.
	static void Points()
	{
		// Each team's assault spawn sits 10 units in front of its base: -25 against -35, and 25
		// against 35.
		global::Build.Object("PlayerSpawnPosPVE").transform.position = new Vector3(0f, 0f, -20f);
		global::Build.Object("PlayerSpawnPosAssault1").transform.position = new Vector3(0f, 0f, -25f);
		global::Build.Object("PlayerSpawnPosAssault2").transform.position = new Vector3(0f, 0f, 25f);
		global::Build.Object("BaseSpawnPos1").transform.position = new Vector3(0f, 0f, -35f);
		global::Build.Object("BaseSpawnPos2").transform.position = new Vector3(0f, 0f, 35f);
		// Four respawn points are spread along z = 10 at x = -15 + 10 * i, giving -15, -5, 5 and
		// 15 for i = 0 to 3.
		for (int i = 0; i < 4; i++)
		{
			GameObject respawn = global::Build.Object("Respawn" + i);
			// Respawn is one of Unity's built-in tags, so these points can be found by tag with no
			// project tag setup.
			respawn.tag = "Respawn";
			respawn.transform.position = new Vector3(-15f + 10f * i, 0f, 10f);
		}
	}

	static void Weather()
	{
		WeatherManager weather = global::Build.Add<WeatherManager>("WeatherManager");
		// The plain weather gets a longer step time of 30 against the storm's 10.
		weather.maxStepTime = 30f;
		weather.weatherEffect = global::Build.Object("Rain", weather.transform, false);
		// The rain effect follows the camera.
		weather.weatherEffect.AddComponent<FollowTheCamera>();
		global::Build.Add<ParticleSystem>("RainDrops", weather.weatherEffect.transform);
		weather.mainGameLight = global::Build.Add<Light>("Sun");
		weather.effectOffLightPower = 1f;
		// The light powers apply to the same Sun light: 1 with the effect off and 0.4 with it on.
		weather.effectOnLightPower = 0.4f;
		// Only the scene named game_level1 gets a storm; every other battle map keeps the plain
		// weather.
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "game_level1")
		{
			// This map has storms: lightning flashes and thunder.
			WeatherManagerStorm storm = global::Build.Add<WeatherManagerStorm>("Storm");
			storm.maxStepTime = 10f;
			// The storm shares the weather's Sun light, so both managers drive one light.
			storm.mainGameLight = weather.mainGameLight;
			// One thunder source is made and handed over as a one-element array.
			storm.thunderSounds = new[] { global::Build.Add<AudioSource>("Thunder", storm.transform) };
		}
		GraphicsSettingsHelper graphics = global::Build.Add<GraphicsSettingsHelper>("GraphicsSettingsHelper");
		// The graphics helper holds the weather manager, the terrain's renderer and two water
		// objects, one for high settings and one for low.
		graphics.weatherManager = weather;
		graphics.shadowRenderers = new Renderer[] { global::Build.Add<MeshRenderer>("Terrain") };
		graphics.highSettingsWater = global::Build.Object("WaterHigh");
		// Unlike WaterHigh, WaterLow is created with the extra false argument.
		graphics.lowSettingsWater = global::Build.Object("WaterLow", null, false);
	}

	// Props round the map: rocks merged into one mesh, a local spawner throwing up debris, and a
	// bonus dropper.
	static void Props()
	{
		MeshCombiner rocks = global::Build.Add<MeshCombiner>("Rocks");
		rocks.transform.position = new Vector3(20f, 0f, 0f);
		// Both rocks are children of the combiner, which gets them as its sources.
		rocks.sources = new[] { Rock("RockA", rocks.transform), Rock("RockB", rocks.transform) };

		SpawnerLocal debris = global::Build.Add<SpawnerLocal>("DebrisSpawner");
		debris.transform.position = new Vector3(-20f, 0f, 0f);
		debris.enemyPrefab = Prefabs.Get("Debris");
		debris.flashPrefab = Prefabs.Get("HitEffect");
		// The debris spawner's rate is 12 and its starting resource is 10.
		debris.spownRate = 12f;
		debris.startSpownResource = 10;
		// Each spawner gets its own BarrelEnd and SpownPoint children, so these names recur under
		// different parents; a lookup from the spawner's own transform tells them apart, while
		// GameObject.Find would return whichever it met first.
		global::Build.Object("BarrelEnd", debris.transform);
		global::Build.Object("SpownPoint", debris.transform);

		// The bonus dropper is a plain Spawner set to the Bonus type with the health bonus prefab
		// and a starting resource of 3; its rate keeps the component's default.
		Spawner drops = global::Build.Add<Spawner>("BonusDropper");
		drops.spawnObjType = Spawner.SpawnObjType.Bonus;
		drops.enemyPrefab = Prefabs.Get("Bonus_health");
		drops.startSpownResource = 3;
		global::Build.Object("BarrelEnd", drops.transform);
		global::Build.Object("SpownPoint", drops.transform);
	}

	/// <summary>
	/// Each rock gets a MeshFilter and MeshRenderer so the combiner has mesh parts to read; the new
	/// Mesh has only a name and no vertices.
	/// </summary>
	static GameObject Rock(string name, Transform parent)
	{
		GameObject rock = global::Build.Object(name, parent);
		rock.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
		rock.AddComponent<MeshRenderer>();
		return rock;
	}

	/// <summary>
	/// The constraint lets the helper set screenType on any UIScreen and still return the caller's
	/// subtype. Every screen is created as a child of the GameManager.
	/// </summary>
	static T Screen<T>(GameManager game, string name, UIScreen.UIScreenType type) where T : UIScreen
	{
		T screen = global::Build.Add<T>(name, game.transform);
		screen.screenType = type;
		return screen;
	}

	static UISingleScreenBase SettingsScreen(Transform parent)
	{
		// Active from the start, as a hidden screen in the editor: its SettingsManager applies the saved settings.
		UISingleScreenBase screen = global::Build.Add<UISingleScreenBase>("GameSettingsScreen", parent);
		// The settings screen's CanvasGroup starts with interactable set to false.
		screen.gameObject.AddComponent<CanvasGroup>().interactable = false;
		MenuParts.Settings(screen.transform);
		// This method is given only a Transform, so the close button looks up the GameManager
		// through ObjectFinder when it is clicked rather than capturing it.
		global::Build.Button("CloseSettingsButton", screen.transform, () => ObjectFinder.GetGameManager().ShowSettingsScreen(false));
		return screen;
	}

	// The main game screen keeps its objects active when hidden (only its canvas goes off), so the
	// HUD's parts are found from the start.
	static void Hud(GameManager game)
	{
		UIScreenGame main = Screen<UIScreenGame>(game, "GameMainUI", UIScreen.UIScreenType.GameMainUI);
		main.disableOnlyCanvas = true;
		Transform hud = main.transform;

		// Three health sliders are made: one for the player and one for each base.
		HealthSlider("PlayerHealthSlider", hud, true);
		HealthSlider("AllyBaseHealthSlider", hud, false);
		HealthSlider("EnemyBaseHealthSlider", hud, false);
		// These two canvases carry the same HealthSlider tag as the three sliders, so five HUD
		// objects share it.
		global::Build.Rect("HealthBarsCanvas", hud).gameObject.tag = "HealthSlider";
		global::Build.Rect("TextCanvasPanel", hud).gameObject.tag = "HealthSlider";
		global::Build.Text("MainScoreText", hud, "0");
		ExperienceVisualizer exp = global::Build.Add<ExperienceVisualizer>("ExperienceVisualizer", hud);
		exp.rankSprites = new[] { global::Build.Sprite("Rank") };
		exp.rankImage = global::Build.Image("RankImage", exp.transform);
		exp.expSlider = global::Build.Add<Slider>("ExpSlider", exp.transform);
		exp.xpText = global::Build.Text("XpText", exp.transform);
		exp.levelText = global::Build.Text("LevelText", exp.transform);
		global::Build.Text("CrystalCoutText", hud, "0");
		// The screen flash is a full HUD image with a ScreenFlash component on it.
		global::Build.Image("ScreenFlash", hud).gameObject.AddComponent<ScreenFlash>();
		DamageVisualiser damage = global::Build.Add<DamageVisualiser>("DamageVisualiser", hud);
		// The damage visualiser fades through its own CanvasGroup; the crosshair hit marker gets a
		// separate CanvasGroup on its image.
		damage.canvasGroup = damage.gameObject.AddComponent<CanvasGroup>();
		damage.damageText = global::Build.Text("DamageText", damage.transform);
		damage.damageText.gameObject.AddComponent<RectTransform>();
		damage.crossHairDamageInd = global::Build.Image("CrosshairDamage", damage.transform).gameObject.AddComponent<CanvasGroup>();
		damage.crossHairDamageInd.gameObject.AddComponent<RectTransform>();
		damage.damageAudio = damage.gameObject.AddComponent<AudioSource>();
		// The objective's marker stays over the enemy base's place; the compass turns with the camera.
		global::Build.Add<FollowUI>("ObjectiveMarker", hud).target = GameObject.Find("BaseSpawnPos2").transform;

		Radar radar = global::Build.Add<Radar>("Radar", hud);
		radar.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
		radar.arrowPrefab = Prefabs.Get("RadarArrow");
		// The compass is aimed at an object found by the name Main Camera, so that object must
		// exist and be active when Hud runs.
		global::Build.Add<RotationRepeater>("Compass", radar.transform).target = GameObject.Find("Main Camera").transform;

		DynamicCrosshair crosshair = global::Build.Add<DynamicCrosshair>("DynamicCrosshair", hud);
		crosshair.gameObject.AddComponent<RectTransform>();
		crosshair.aimIndicator = global::Build.Image("AimIndicator", crosshair.transform).rectTransform;
		crosshair.errorImage = global::Build.Image("CrosshairError", crosshair.transform);

		ButtonsListener buttons = global::Build.Add<ButtonsListener>("ButtonsListener", hud);
		JoystickAdvanced joystick = global::Build.Add<JoystickAdvanced>("Joystick", hud);
		joystick.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
		joystick.joystickImageTransform = global::Build.Image("JoystickImage", joystick.transform).rectTransform;
		joystick.joystickBorderTransform = global::Build.Rect("JoystickBorder", joystick.transform);
		joystick.staticJoystickPositionTr = global::Build.Rect("StaticJoystickPos", joystick.transform);
		// The joystick is given the main screen's own Canvas.
		joystick.canvas = main.GetComponent<Canvas>();
		MyTouchPad touchPad = global::Build.Add<MyTouchPad>("TouchPadLook", hud);
		touchPad.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(900f, 1000f);
		// The touch pad shares the same ButtonsListener that the weapon, zoom and strike buttons
		// call.
		touchPad.buttonListener = buttons;
		touchPad.fireButtonArea = global::Build.Rect("FireButtonArea", touchPad.transform);
		// The fire area is 300 by 300 inside the 900 by 1000 look pad.
		touchPad.fireButtonArea.sizeDelta = new Vector2(300f, 300f);

		WeaponSwipeManager swipe = global::Build.Add<WeaponSwipeManager>("WeaponSwipeManager", hud);
		swipe.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(300f, 100f);
		swipe.weaponImage = global::Build.Image("WeaponImage", swipe.transform);
		swipe.overheatImage = global::Build.Image("OverheatImage", swipe.transform);
		swipe.errorImage = FlashImage("WeaponErrorImage", swipe.transform);
		swipe.reloadImage = global::Build.Image("ReloadImage", swipe.transform);
		swipe.ammoText = global::Build.Text("AmmoText", swipe.transform);

		foreach (ActionsController.ActionType action in new[] { ActionsController.ActionType.GrenadeThrow, ActionsController.ActionType.Drone, ActionsController.ActionType.Ultimate, ActionsController.ActionType.ClassAbility })
		{
			// Button names come from the enum value's name, for example "GrenadeThrowButton" for
			// GrenadeThrow.
			WeaponSpecialButtonHelper button = global::Build.Add<WeaponSpecialButtonHelper>(action + "Button", hud);
			// These buttons are given no listener here; each one's helper carries its action type.
			global::Build.AddButton(button.gameObject, null);
			button.actionType = action;
			button.myText = global::Build.Text("Text", button.transform);
			button.itemImage = global::Build.Image("ItemImage", button.transform);
			button.cooldownImage = global::Build.Image("Cooldown", button.transform);
			button.flashImage = FlashImage("Flash", button.transform);
		}
		VehicleButton vehicle = global::Build.Add<VehicleButton>("VehicleButton", hud);
		global::Build.AddButton(vehicle.gameObject, null);
		vehicle.outsideImageSprite = global::Build.Sprite("VehicleOutside");
		vehicle.insideImageSprite = global::Build.Sprite("VehicleInside");
		for (int slot = 1; slot <= 3; slot++)
		{
			// A C# for loop has one slot variable for all iterations, so each lambda captures its
			// own copy. Otherwise all three would see the final value 4. WeaponButton1 to
			// WeaponButton3 call PlayerWeaponChange with 1 to 3.
			int weaponSlot = slot;
			global::Build.Button("WeaponButton" + slot, hud, () => buttons.PlayerWeaponChange(weaponSlot)).gameObject.AddComponent<WeaponButtonHelper>();
		}
		global::Build.Button("ZoomButton", hud, buttons.PlayerZoom);
		global::Build.Button("PauseButton", hud, () => game.ChangeMode(UIScreen.UIScreenType.GamePauseUI));
		// The drone mode button has one sprite for defensive mode and one for offensive mode, plus
		// a flash image.
		DroneModeControl droneMode = global::Build.Button("DroneModeButton", hud, null).gameObject.AddComponent<DroneModeControl>();
		droneMode.defenciveSprite = global::Build.Sprite("DroneDefence");
		droneMode.offensiveSprite = global::Build.Sprite("DroneAttack");
		droneMode.flashImage = FlashImage("FlashImage", droneMode.transform);
		OrbitalSupport(game, hud, buttons);
		GameObject help = global::Build.Button("TutorialButton", hud, null).gameObject;
		// The tutorial button switches to the tutorial screen through ChangeModeButton instead of
		// a click handler.
		help.AddComponent<ChangeModeButton>().uiType = UIScreen.UIScreenType.GameTutorialUI;

		UIGameTimers timers = global::Build.Add<UIGameTimers>("UIGameTimers", hud);
		timers.gameRestartCountDownPanel = global::Build.Rect("RestartCountDown", timers.transform);
		// The restart countdown text sits inside its own panel, both held by the timers.
		timers.gameRestartCountDownTimer = global::Build.Text("RestartTimer", timers.gameRestartCountDownPanel);

		NetworkMsgVisualizer messages = global::Build.Add<NetworkMsgVisualizer>("NetworkMsgVisualizer", hud);
		// The chat window is passed the extra false argument, and the chat button calls
		// ShowChatPanel(true).
		messages.chatWindowPanel = global::Build.Add<UISingleScreenBase>("ChatWindow", messages.transform, false);
		messages.chatWindowPanel.gameObject.AddComponent<CanvasGroup>();
		messages.chatButton = global::Build.Button("ChatButton", messages.transform, () => messages.ShowChatPanel(true));
		messages.killMessagePanelRegular = global::Build.Rect("KillMessagesRegular", messages.transform);
		messages.killMessagePanelPlayer = global::Build.Rect("KillMessagesPlayer", messages.transform);
		// All three kill kinds use the same KillRow prefab.
		messages.killRowPrefabRegular = Prefabs.Get("KillRow");
		messages.killRowPrefabMyFrag = Prefabs.Get("KillRow");
		messages.killRowPrefabMeFragged = Prefabs.Get("KillRow");
		messages.chatMessagePrefab = Prefabs.Get("ChatRow");

		for (int i = 0; i < 4; i++)
		{
			// The loop index is copied for the same closure reason as the weapon buttons, so
			// ChatMessage0 to ChatMessage3 send types 0 to 3.
			int messageType = i;
			global::Build.Button("ChatMessage" + i, messages.chatWindowPanel.transform, () => messages.SendChatMessage(messageType));
		}
		global::Build.Add<NetworkPingChecker>("NetworkPingChecker", hud);
		// Transform.Find searches only the direct children of hud by name, which is where the line
		// above put the ping checker.
		NetworkPingChecker ping = hud.Find("NetworkPingChecker").GetComponent<NetworkPingChecker>();
		ping.roundTripTimeText = global::Build.Text("RoundTripTime", ping.transform);
		ping.roundTripTimeVarianceText = global::Build.Text("RoundTripTimeVariance", ping.transform);
		ping.rsentReliableCommandsText = global::Build.Text("ResentReliableCommands", ping.transform);

		NetworkScoreManager teamScores = global::Build.Add<NetworkScoreManager>("NetworkScoreManager", hud);
		// Sliders and texts are kept for the red team, the blue team and the individual player.
		teamScores.redTeamScoreSlider = global::Build.Add<Slider>("RedTeamScore", teamScores.transform);
		teamScores.blueTeamScoreSlider = global::Build.Add<Slider>("BlueTeamScore", teamScores.transform);
		teamScores.individualScoreSlider = global::Build.Add<Slider>("IndividualScore", teamScores.transform);
		teamScores.redTeamScoreText = global::Build.Text("RedTeamScoreText", teamScores.transform);
		teamScores.blueTeamScoreText = global::Build.Text("BlueTeamScoreText", teamScores.transform);
		teamScores.individualScoreText = global::Build.Text("IndividualScoreText", teamScores.transform);

		NetworkScoreVisualizer scoreboard = global::Build.Add<NetworkScoreVisualizer>("Scoreboard", hud);
		// The panel team ids are -1 for the all-players panel, 0 for red and 1 for blue.
		scoreboard.scoreVisualizerPanelDefault = ScorePanel(scoreboard.transform, "ScoresAll", -1);
		scoreboard.scoreVisualizerPanelRed = ScorePanel(scoreboard.transform, "ScoresRed", 0);
		scoreboard.scoreVisualizerPanelBlue = ScorePanel(scoreboard.transform, "ScoresBlue", 1);

		MenuParts.Notifications(hud);
	}

	// An image that flashes by fading its CanvasGroup.
	static Image FlashImage(string name, Transform parent)
	{
		// The CanvasGroup goes on the image's own object, next to the Image.
		Image image = global::Build.Image(name, parent);
		image.gameObject.AddComponent<CanvasGroup>();
		return image;
	}

	// The orbital support button, ready after its cooldown, and the screen of the strikes it calls.
	static void OrbitalSupport(GameManager game, Transform hud, ButtonsListener buttons)
	{
		Button call = global::Build.Button("OrbitalSupportButton", hud, null);
		OrbitalSupportButtonHelper helper = call.gameObject.AddComponent<OrbitalSupportButtonHelper>();
		// The helper's CallOrbitalSupport is added as the listener after the button is built
		// without one.
		call.onClick.AddListener(helper.CallOrbitalSupport);
		global::Build.Image("CooldownImage", call.transform);
		FlashImage("FlashImage", call.transform);
		FlashImage("ErrorImage", call.transform);

		UIScreenSimple screen = Screen<UIScreenSimple>(game, "GameOrbitalSupportUI", UIScreen.UIScreenType.GameOrbitalSupportUI);
		foreach (string strike in new[] { "AirStrikeButton", "ArtStrikeButton" })
		{
			// AirStrikeButton fires special 0 and ArtStrikeButton fires special 1.
			int strikeNum = strike == "AirStrikeButton" ? 0 : 1;
			Button button = global::Build.Button(strike, screen.transform, () => buttons.PlayerWeaponSpecialFire(strikeNum));
			// After the fire listener, the strike button also resets the orbital cooldown. Its
			// ChangeModeButton points back to the main game screen.
			button.onClick.AddListener(helper.ResetCooldown);
			button.gameObject.AddComponent<ChangeModeButton>().uiType = UIScreen.UIScreenType.GameMainUI;
		}
		// The close button carries only a ChangeModeButton back to the main screen and no strike.
		global::Build.Button("CloseStrikesButton", screen.transform, null).gameObject.AddComponent<ChangeModeButton>().uiType = UIScreen.UIScreenType.GameMainUI;
	}

	static NetworkScoreVisualizerPanel ScorePanel(Transform parent, string name, int teamId)
	{
		NetworkScoreVisualizerPanel panel = global::Build.Add<NetworkScoreVisualizerPanel>(name, parent);
		// The team id decides which scores this panel lists, following the ids that Hud passes.
		panel.panelTeamId = teamId;
		panel.scorePanel = global::Build.Rect("Rows", panel.transform);
		// Rows are made from the ScoreRow prefab under the Rows rect.
		panel.scoreRowPrefab = Prefabs.Get("ScoreRow");
		panel.teamScoreText = global::Build.Text("TeamScore", panel.transform);
		return panel;
	}

	static void HealthSlider(string name, Transform parent, bool player)
	{
		GameObject go = global::Build.Object(name, parent);
		// The tag is set on the parent object, not on the Slider child.
		go.tag = "HealthSlider";
		HealthSliderScreen slider = go.AddComponent<HealthSliderScreen>();
		// The slider's colours change as its value changes.
		slider.changeColors = true;
		global::Build.Add<Slider>("Slider", go.transform);
		global::Build.Image("HealthSliderFill", go.transform);
	}

	static void RespawnScreen(GameManager game)
	{
		UIScreenRespawn respawn = Screen<UIScreenRespawn>(game, "GameRespawnUI", UIScreen.UIScreenType.GameRespawnUI);
		respawn.respawnsLeftCount = global::Build.Text("RespawnsLeft", respawn.transform);
		// The respawn button calls game.RespawnPlayer, and the screen keeps the button's object.
		respawn.respawnButtonGo = global::Build.Button("RespawnButton", respawn.transform, game.RespawnPlayer).gameObject;
		// The HUD's timers hold the respawn button back through the countdown.
		UIGameTimers timers = game.GetComponentInChildren<UIGameTimers>();
		timers.respawnButton = respawn.respawnButtonGo.GetComponent<Button>();
		// The cooldown slider sits on the respawn screen but is assigned to the HUD's timers, next
		// to the button they hold back.
		timers.cooldownSlider = global::Build.Add<Slider>("RespawnCooldown", respawn.transform);
		respawn.respawnButtonImage = respawn.respawnButtonGo.GetComponent<Image>();
		respawn.gameRestartingTextGo = global::Build.Text("GameRestartingText", respawn.transform, "", true).gameObject;
		respawn.switchTeamButton = global::Build.Object("SwitchTeamButton", respawn.transform);
		TeamSwitchButton teamSwitch = respawn.switchTeamButton.AddComponent<TeamSwitchButton>();
		// The team switch button is a plain object that gets its TeamSwitchButton first, so that
		// component's TeamSwitch can be wired as the click handler.
		global::Build.AddButton(respawn.switchTeamButton, teamSwitch.TeamSwitch);
	}

	static void GameOverScreen(GameManager game)
	{
		UIScreenGameOver over = Screen<UIScreenGameOver>(game, "GameOverUI", UIScreen.UIScreenType.GameOverUI);
		over.winnerPanel = global::Build.Object("WinnerPanel", over.transform);
		over.looserPanel = global::Build.Object("LooserPanel", over.transform);
		// Restart reloads the scene through the GameManager; the exit button uses the same exit
		// handler as the pause screen.
		over.restartButton = global::Build.Button("RestartButton", over.transform, game.ReloadScene).gameObject;
		global::Build.Button("ExitButton", over.transform, game.exit);
	}

	static void TutorialScreen(GameManager game)
	{
		UIScreenTutorial screen = Screen<UIScreenTutorial>(game, "GameTutorialUI", UIScreen.UIScreenType.GameTutorialUI);
		// The tutorial is marked as an overlay screen.
		screen.overlayScreen = true;
		TutorialUIManager tutorial = global::Build.Add<TutorialUIManager>("TutorialUIManager", screen.transform);
		// The panels start active, as the screens do, so that the texts are translated at the scene's
		// start; the manager hides all but the one it shows.
		tutorial.orbitalSupportTutorial = global::Build.Object("OrbitalSupportTutorial", tutorial.transform);
		tutorial.supportDroneTutorial = global::Build.Object("SupportDroneTutorial", tutorial.transform);
		tutorial.specialAbilityTutorial = global::Build.Object("SpecialAbilityTutorial", tutorial.transform);
		tutorial.weaponSelectTutorial = global::Build.Object("WeaponSelectTutorial", tutorial.transform);
		foreach (GameObject panel in new[] { tutorial.orbitalSupportTutorial, tutorial.supportDroneTutorial, tutorial.specialAbilityTutorial, tutorial.weaponSelectTutorial })
		{
			// Each panel's name becomes its key. For OrbitalSupportTutorial the text is named
			// OrbitalSupportTutorialText, and its OK button calls
			// TutorialFinished("OrbitalSupportTutorial").
			string key = panel.name;
			global::Build.Text(key + "Text", panel.transform, "", true);
			// Each panel gets its own OkButton, so the same name recurs under four parents.
			global::Build.Button("OkButton", panel.transform, () => tutorial.TutorialFinished(key));
		}
	}
}
