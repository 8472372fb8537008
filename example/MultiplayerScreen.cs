/*
 * Builds the multiplayer menu screen as a tree of objects under the menu and wires its components
 * to each other. Build makes one object that carries both NetworkLauncher and ServerListUI, hands
 * the launcher its feedback text, connecting panel, two version info panels and the password
 * check, then gives MultiplayerUIManager its main, server browser and server create panels. Each
 * button is bound to a method of a component created earlier in the same method. ServerCreate
 * fills the create panel and collects the distinct scenes of the multiplayer missions, and
 * Dropdown adapts each dropdown's value event to a method without parameters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The menu's multiplayer screen: the lobby, the server list with its rows, server creation, the
// password check and the version info panels.
public static class MultiplayerScreen
{
	public static void Build(MenuManager menu)
	{
		// Inside this class the bare name Build means the Build method, so global:: is needed to
		// reach the Build type.
		UIScreenMultiplayer screen = global::Build.Add<UIScreenMultiplayer>("MenuMultiplayerUI", menu.transform);
		screen.screenType = UIScreen.UIScreenType.MenuMultiplayerUI;

		// Kept as a GameObject because ServerListUI is added to this same object later, and the
		// list's trash bin is parented under it.
		GameObject launcherObject = global::Build.Object("NetworkLauncher", screen.transform);
		NetworkLauncher launcher = launcherObject.AddComponent<NetworkLauncher>();
		launcher.feedbackText = global::Build.Text("FeedbackText", screen.transform);
		launcher.connectingStatusPanel = global::Build.Object("ConnectingStatusPanel", screen.transform);
		global::Build.Text("ConnectingText", launcher.connectingStatusPanel.transform, "", true);
		// Both version panels come from InfoPanel, so each closes itself with its own OK button.
		launcher.serverIsNewerInfoPanel = InfoPanel(screen.transform, "ServerIsNewerPanel", "ServerNewerText");
		launcher.serverIsOlderInfoPanel = InfoPanel(screen.transform, "ServerIsOlderPanel", "ServerOlderText");

		MultiplayerUIPasswordCheck password = global::Build.Add<MultiplayerUIPasswordCheck>("PasswordCheck", screen.transform);
		password.gameObject.AddComponent<CanvasGroup>();
		password.passwordInputField = global::Build.Add<InputField>("PasswordInput", password.transform);
		password.passwordInputField.gameObject.AddComponent<Image>();
		// The delegate binds to this password component, which already holds the input field
		// assigned just above.
		global::Build.Button("CheckPasswordButton", password.transform, password.CheckPassword);
		global::Build.Text("WrongPasswordText", password.transform, "", true);
		launcher.multiplayerUIPasswordCheck = password;

		MultiplayerUIManager manager = global::Build.Add<MultiplayerUIManager>("MultiplayerUIManager", screen.transform);
		manager.multiplayerUiPanelMain = global::Build.Object("MultiplayerMainPanel", manager.transform);
		global::Build.Button("ServerBrowserButton", manager.multiplayerUiPanelMain.transform, manager.ActivateServerBrowserScreen);
		global::Build.Button("ServerCreateButton", manager.multiplayerUiPanelMain.transform, manager.ActivateServerCreateScreen);
		// Quick join calls the launcher directly and skips the server browser.
		global::Build.Button("QuickJoinButton", manager.multiplayerUiPanelMain.transform, launcher.JoinRandom);
		global::Build.Add<InputField>("PlayerNameInput", manager.multiplayerUiPanelMain.transform).gameObject.AddComponent<PlayerNameHandler>();
		// The input is looked up again by name, so this name must match the one above; if Find
		// returns null, GetComponent throws a NullReferenceException.
		InputField nameInput = manager.multiplayerUiPanelMain.transform.Find("PlayerNameInput").GetComponent<InputField>();
		nameInput.onEndEdit.AddListener(nameInput.GetComponent<PlayerNameHandler>().SetPlayerName);

		manager.multiplayerUiPanelServerBrowser = global::Build.Object("ServerBrowserPanel", manager.transform);
		// The list component sits on the launcher's object, not on the browser panel that shows
		// its rows.
		ServerListUI list = launcherObject.AddComponent<ServerListUI>();
		// The row template is loaded under the name ServerRow, the same name Prefabs.Register
		// gives its row factory.
		list.serverListElement = Prefabs.Get("ServerRow");
		list.cooldownPanel = global::Build.Object("ListCooldownPanel", manager.multiplayerUiPanelServerBrowser.transform);
		list.panel = global::Build.Rect("ServerList", manager.multiplayerUiPanelServerBrowser.transform);
		list.trashBin = global::Build.Rect("TrashBin", launcherObject.transform);
		// The trash bin starts inactive and lives outside the browser panel.
		list.trashBin.gameObject.SetActive(false);
		manager.serverListUi = list;
		// Refresh and Join act on whatever the list and launcher hold when pressed.
		global::Build.Button("RefreshButton", manager.multiplayerUiPanelServerBrowser.transform, list.PopulateServerList);
		global::Build.Button("JoinButton", manager.multiplayerUiPanelServerBrowser.transform, launcher.JoinRoom);

		manager.multiplayerUiPanelServerCreate = global::Build.Object("ServerCreatePanel", manager.transform);
		ServerCreate(manager.multiplayerUiPanelServerCreate.transform);
	}

	/// <summary>
	/// The panel is typed as its base class so the launcher fields can take it, and its OK button
	/// calls DeactivateScreen on the panel itself.
	/// </summary>
	static UISingleScreenBase InfoPanel(Transform parent, string name, string textKey)
	{
		UISingleScreenBase panel = global::Build.Add<MultiplayerUIInfoPanel>(name, parent);
		panel.gameObject.AddComponent<CanvasGroup>();
		global::Build.Text(textKey, panel.transform, "", true);
		global::Build.Button("OkButton", panel.transform, panel.DeactivateScreen);
		return panel;
	}

	/// <summary>
	/// Fills the server create panel: name and password inputs, the player count slider, three
	/// dropdowns, the scene list, the create button, the frag limit input and the mode labels.
	/// </summary>
	static void ServerCreate(Transform parent)
	{
		MultiplayerUIServerCreate create = global::Build.Add<MultiplayerUIServerCreate>("MultiplayerUIServerCreate", parent);
		create.serverNameInputField = global::Build.Add<InputField>("ServerNameInput", create.transform);
		create.serverPasswordInputField = global::Build.Add<InputField>("ServerPasswordInput", create.transform);
		create.playerCountSlider = global::Build.Add<Slider>("PlayerCountSlider", create.transform);
		// With whole numbers on, the slider only yields integer player counts.
		create.playerCountSlider.wholeNumbers = true;
		// The slider's float value is dropped because ServerPlayerCountChange takes no argument.
		create.playerCountSlider.onValueChanged.AddListener(v => create.ServerPlayerCountChange());
		create.playerCountText = global::Build.Text("PlayerCountText", create.transform);
		create.serverMapDropdown = Dropdown(create.transform, "ServerMapDropdown", create.ServerMapDropdownValChange);
		create.serverModeDropdown = Dropdown(create.transform, "ServerModeDropdown", create.ServerModeDropdownValChange);
		create.serverDifficultyDropdown = Dropdown(create.transform, "ServerDifficultyDropdown", create.ServerDifficultyDropdownValChange);
		var scenes = new List<SceneData>();
		// Keeps the first occurrence of each scene, in mission order; missions with scenes A, B, A
		// give [A, B].
		foreach (MissionData mission in Data.Multiplayer)
			if (!scenes.Contains(mission.sceneData)) scenes.Add(mission.sceneData);
		create.multiplayerScenes = scenes.ToArray();
		global::Build.Button("CreateServerButton", create.transform, create.CreateRoom);
		InputField fragLimit = global::Build.Add<InputField>("FragLimitInput", create.transform);
		// The input and FragCountHandler share one Text, so the handler reads what the player
		// typed.
		fragLimit.textComponent = global::Build.Text("FragLimitText", fragLimit.transform);
		FragCountHandler frags = fragLimit.gameObject.AddComponent<FragCountHandler>();
		frags.fragCountText = fragLimit.textComponent;
		// The typed string is ignored here; SetFragsCount reads it from the shared Text.
		fragLimit.onEndEdit.AddListener(v => frags.SetFragsCount());
		GameModePanelHelper modes = global::Build.Add<GameModePanelHelper>("GameModePanel", create.transform);
		// Each mode label starts with its fixed text.
		modes.pvpText = global::Build.Text("PvpText", modes.transform, "PVP", true);
		modes.pveText = global::Build.Text("PveText", modes.transform, "PVE", true);
		modes.assaultText = global::Build.Text("AssaultText", modes.transform, "ASSAULT", true);
	}

	/// <summary>
	/// Gives the dropdown a caption text and calls onChange, without the new index, whenever the
	/// selection changes.
	/// </summary>
	static Dropdown Dropdown(Transform parent, string name, UnityEngine.Events.UnityAction onChange)
	{
		Dropdown dropdown = global::Build.Add<Dropdown>(name, parent);
		dropdown.captionText = global::Build.Text("Caption", dropdown.transform);
		dropdown.onValueChanged.AddListener(v => onChange());
		return dropdown;
	}
}
