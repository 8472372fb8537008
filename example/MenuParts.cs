/*
 * Builds the objects that the menu and the battle scenes both need: the camera with its fixed
 * positions, the settings controls and the notifications manager. Each method creates plain
 * objects, either at the scene root or under the given parent. It then stores them in the
 * component's inspector fields, so the component's own code finds them there. Controls are wired
 * to parameterless SettingsManager handlers through their change events, so setting a value from
 * code runs the same handler a touch would.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Parts that the menu and the battle scenes share, each with the fields and children its code reads.
public static class MenuParts
{
	/// <summary>The main camera and its fixed positions (CameraPositions), a step apart from the first.</summary>
	public static void Camera(Vector3 first, params CameraStaticPosition.CameraPosType[] types)
	{
		// Camera.main finds the camera by the MainCamera tag.
		GameObject camera = Build.Object("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<UnityEngine.Camera>();
		Transform positions = Build.Object("CameraPositions").transform;
		// The positions sit 2 units apart along x, starting at first. For example, with first =
		// (0,2,-6) the third type lands at (4,2,-6). All of them are children of the root
		// CameraPositions object.
		for (int i = 0; i < types.Length; i++)
		{
			CameraStaticPosition position = Build.Add<CameraStaticPosition>(types[i].ToString(), positions);
			position.cameraPosType = types[i];
			position.transform.position = first + new Vector3(2f * i, 0f, 0f);
		}
		// Unity runs Awake as soon as a component is added to an active object. Adding GameCamera
		// last means the positions already exist when that happens.
		camera.AddComponent<GameCamera>();
	}

	/// <summary>The settings controls, wired to SettingsManager's handlers.</summary>
	public static SettingsManager Settings(Transform parent)
	{
		SettingsManager settings = Build.Add<SettingsManager>("SettingsManager", parent);
		settings.masterMixer = new UnityEngine.Audio.AudioMixer { name = "MasterMixer" };
		settings.volumeSoundsSlider = Build.Add<Slider>("SoundsVolume", settings.transform);
		// Each listener drops the new value and calls a parameterless handler. Because the Slider
		// value setter raises onValueChanged, a "set" command on SoundsVolume reaches
		// SetSoundsVolume.
		settings.volumeSoundsSlider.onValueChanged.AddListener(v => settings.SetSoundsVolume());
		settings.volumeMusicSlider = Build.Add<Slider>("MusicVolume", settings.transform);
		settings.volumeMusicSlider.onValueChanged.AddListener(v => settings.SetMusicVolume());
		settings.lookSensitivitySlider = Build.Add<Slider>("LookSensitivity", settings.transform);
		settings.lookSensitivitySlider.onValueChanged.AddListener(v => settings.SetSensitivity());
		settings.autoAimToggle = Build.Add<Toggle>("AutoAim", settings.transform);
		settings.autoAimToggle.onValueChanged.AddListener(v => settings.SetAutoAim());
		settings.autoFireToggle = Build.Add<Toggle>("AutoFire", settings.transform);
		settings.autoFireToggle.onValueChanged.AddListener(v => settings.SetAutoFire());
		settings.staticJoystickToggle = Build.Add<Toggle>("StaticJoystick", settings.transform);
		settings.staticJoystickToggle.onValueChanged.AddListener(v => settings.SetStaticJoystick());
		Dropdown graphics = Build.Add<Dropdown>("GraphicsDropdown", settings.transform);
		// An option's index is its place in this list. For example, "set GraphicsDropdown
		// MediumText" finds index 1 through FindIndex.
		graphics.AddOptions(new List<string> { "MinimumText", "MediumText", "MaximumText" });
		graphics.onValueChanged.AddListener(v => settings.GraphicsDropdownValChange());
		// Only the dropdown's GameObject is stored, not the Dropdown component itself.
		settings.graphicsDropdownGo = graphics.gameObject;
		settings.regionDropdown = Build.Add<Dropdown>("RegionDropdown", settings.transform);
		// The caption is assigned before AddOptions, because AddOptions refreshes the shown value
		// into captionText. The caption therefore starts as "Europe", at index 0.
		settings.regionDropdown.captionText = Build.Text("Caption", settings.regionDropdown.transform);
		// "Auto" is the last option, at index 8.
		settings.regionDropdown.AddOptions(new List<string> { "Europe", "USA", "South America", "Russia", "Asia", "South Korea", "Australia", "India", "Auto" });
		settings.regionDropdown.onValueChanged.AddListener(v => settings.RegionDropdownValChange());
		return settings;
	}

	public static NotificationsManager Notifications(Transform parent)
	{
		NotificationsManager nm = Build.Add<NotificationsManager>("NotificationsManager", parent);
		// The two panel fields get new RectTransform children, while the remaining fields take
		// prefabs looked up by name.
		nm.notificationsRowsPanel = Build.Rect("NotificationsRows", nm.transform);
		nm.notificationsScreenPanel = Build.Rect("NotificationsScreen", nm.transform);
		nm.wavePanel = Prefabs.Get("NotificationWaveText");
		nm.waveBossPanel = Prefabs.Get("NotificationWaveBossText");
		nm.minusCrystal = Prefabs.Get("NotificationCrystalMinusText");
		nm.plusCrystal = Prefabs.Get("NotificationCrystalPlusText");
		nm.missionComplete = Prefabs.Get("NotificationMissionCompleteText");
		nm.dataSaved = Prefabs.Get("NotificationDataSavedText");
		nm.GPError = Prefabs.Get("NotificationGPErrorText");
		nm.redPanel = Prefabs.Get("NotificationRedTeamText");
		nm.bluePanel = Prefabs.Get("NotificationBlueTeamText");
		nm.baseUnderAttackPanel = Prefabs.Get("NotificationBaseAttackText");
		nm.newLevelPanel = Prefabs.Get("NotificationNewLevel");
		return nm;
	}
}
