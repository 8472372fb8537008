/*
 * Checks the multiplayer flow on Photon through shared setup helpers. Connect opens the lobby,
 * CreateServer fills in and submits the create form, and Browse opens the server list and
 * refreshes it. BootWithRooms connects on its own, creates and then leaves rooms that carry lobby
 * properties, and disconnects before opening the multiplayer screen. That way the menu makes its
 * own fresh connection and finds those rooms already listed. Tests cover room properties, the
 * version and password checks, quick join, an in-match session and the ping limit.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	void Connect()
	{
		Boot();
		Run("press MultiplayerButton");
		Run("wait 0.5");
	}

	/// <summary>
	/// An empty password skips the field so it keeps its default. The three-second wait covers
	/// creating the room and loading the map scene.
	/// </summary>
	void CreateServer(string name, string password, int mode)
	{
		Run("press ServerCreateButton");
		Run("set ServerNameInput " + name);
		if (password != "") Run("set ServerPasswordInput " + password);
		Run("set ServerModeDropdown " + mode);
		Run("set PlayerCountSlider 6");
		Run("press CreateServerButton");
		Run("wait 3");
	}

	/// <summary>Rooms other hosts made and left open, as the lobby lists them; made before the
	/// player opens the multiplayer screen.</summary>
	void BootWithRooms(params (string version, string password)[] rooms) { BootWithRooms(true, rooms); }

	/// <summary>
	/// Without withDifficulty the room lacks "diff", even though the lobby property list still
	/// names it.
	/// </summary>
	void BootWithRooms(bool withDifficulty, params (string version, string password)[] rooms)
	{
		Boot();
		PhotonNetwork.ConnectUsingSettings("1");
		EngineHost.Run(0.1f);
		foreach (var r in rooms)
		{
			// The map value "2" leads to scene game_level1 when joined (N4, N5), and N2's "1"
			// gives game_level0, so the scene index is the map number minus one. Mode "1" is
			// listed as DEATHMATCH.
			var properties = new ExitGames.Client.Photon.Hashtable { { "game", "tpsgame" }, { "version", r.version }, { "pass", r.password }, { "name", "Other" }, { "map", "2" }, { "mode", "1" }, { "diff", "3" } };
			if (!withDifficulty) properties.Remove("diff");
			PhotonNetwork.CreateRoom(null, new RoomOptions
			{
				MaxPlayers = 4,
				CustomRoomPropertiesForLobby = new[] { "game", "version", "pass", "name", "map", "mode", "diff" },
				CustomRoomProperties = properties
			}, null);
			// Each room gets time to be created and then time to be left, so it stays listed with
			// zero players.
			EngineHost.Run(0.1f);
			PhotonNetwork.LeaveRoom();
			EngineHost.Run(0.1f);
		}
		// Disconnecting first means the menu's own connection, not this one, is the one checked by
		// the tests.
		PhotonNetwork.Disconnect();
		Run("press MultiplayerButton");
		Run("wait 0.5");
	}

	void Browse()
	{
		Run("press ServerBrowserButton");
		// Rows appear only after the refresh that follows this wait.
		Run("wait 3.5");
		Run("press RefreshButton");
		Run("wait 0.2");
	}

	[Fact]
	public void N1_MultiplayerScreenConnectsToTheLobby()
	{
		Connect();
		Assert.True(PhotonNetwork.connected);
		Assert.False(PhotonNetwork.offlineMode);
		Assert.False(PhotonNetwork.inRoom);
		Assert.False(Active("ConnectingStatusPanel"));
		Assert.StartsWith("OnConnectedToMaster", TextOf("FeedbackText"));
		// The launcher's version is "0". A room made with version "9" is treated as newer (N4).
		Assert.Equal("0", Find<NetworkLauncher>().NetworkVersion);
	}

	[Fact]
	public void N2_CreatedServerCarriesItsSettingsAndLoadsTheMap()
	{
		Connect();
		CreateServer("Arena", "pw", 3);
		Room room = PhotonNetwork.room;
		Assert.Equal("Arena", room.CustomProperties["name"]);
		Assert.Equal("pw", room.CustomProperties["pass"]);
		// Dropdown value 3 yields mode "0" and difficulty "3". Map "1" loads game_level0, and mode
		// "0" runs as TeamDeathmatch.
		Assert.Equal("0", room.CustomProperties["mode"]);
		Assert.Equal("1", room.CustomProperties["map"]);
		Assert.Equal("3", room.CustomProperties["diff"]);
		Assert.Equal(6, room.MaxPlayers);
		Assert.Equal("game_level0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(PlayerSpawner.GameMode.TeamDeathmatch, PlayerSpawner.MyGameMode);
		Assert.NotNull(Object.FindObjectOfType<Director>());
	}

	[Fact]
	public void N3_ServerListShowsRoomsAndHighlightsTheSelected()
	{
		BootWithRooms(("0", ""));
		Browse();
		ServerListElementUI row = Find<ServerListElementUI>();
		Assert.Equal("Other", row.customRoomNameText.text);
		// "0/4" is zero players out of the room's MaxPlayers of 4.
		Assert.Equal("0/4", row.playersText.text);
		Assert.Equal("DEATHMATCH", row.modeText.text);
		Run("press ServerRow(Clone) 0");
		Assert.Equal(row.highlightedColor, row.backgroundImage.color);
		Assert.Equal(Object.FindObjectsOfType<ServerListElementUI>()[0].RoomName, Find<NetworkLauncher>().SelectedRoomName);

		// Shown again, the list holds its row once, so a refresh keeps it.
		GameObject list = Find<ServerListUI>().gameObject;
		// Toggling the list off and on and then refreshing must not add a second row for the same
		// room.
		list.SetActive(false);
		list.SetActive(true);
		Run("wait 3.5");
		Run("press RefreshButton");
		Run("wait 0.2");
		Assert.Single(Object.FindObjectsOfType<ServerListElementUI>());

		// A room made without a difficulty is left out of the list.
		BootWithRooms(false, ("0", ""));
		Browse();
		Assert.Empty(Object.FindObjectsOfType<ServerListElementUI>());
	}

	[Fact]
	public void N4_JoiningChecksVersionAndPassword()
	{
		BootWithRooms(("9", ""));
		Browse();
		Run("press ServerRow(Clone) 0");
		Run("press JoinButton");
		// Version "9" against the launcher's "0" opens the newer-server panel and does not join.
		Assert.True(Find<NetworkLauncher>().serverIsNewerInfoPanel.ScreenActivated);
		Assert.False(PhotonNetwork.inRoom);

		BootWithRooms(("0", "secret"));
		Browse();
		Run("press ServerRow(Clone) 0");
		Run("press JoinButton");
		Assert.True(Find<MultiplayerUIPasswordCheck>().ScreenActivated);
		// A wrong password keeps the player out. The right one joins, and map "2" loads
		// game_level1.
		Run("set PasswordInput guess");
		Run("press CheckPasswordButton");
		Run("wait 0.5");
		Assert.False(PhotonNetwork.inRoom);
		Run("set PasswordInput secret");
		Run("press CheckPasswordButton");
		Run("wait 3");
		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal("game_level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void N5_QuickJoinJoinsAnOpenRoomOrReportsFailure()
	{
		BootWithRooms(("0", "secret"));
		Run("press QuickJoinButton");
		Run("wait 0.2");
		// With only a password-protected room, random join fails. Once an open room also exists,
		// quick join picks that one, with an empty "pass".
		Assert.Contains("OnPhotonRandomJoinFailed", TextOf("FeedbackText"));
		Assert.False(PhotonNetwork.inRoom);

		BootWithRooms(("0", "secret"), ("0", ""));
		Run("press QuickJoinButton");
		Run("wait 3");
		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal("", PhotonNetwork.room.CustomProperties["pass"]);
		Assert.Equal("game_level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void N6_OnlineMatchChatScoresTeamsPingAndDisconnect()
	{
		Connect();
		// The round-trip time of 150 is set before the match, and after more than 11 seconds it
		// appears as the player's Ping property; 250 in the ping-limit test disconnects instead.
		PhotonNetwork.networkingPeer.RoundTripTime = 150;
		CreateServer("Arena", "", 3);
		Assert.Equal("", PhotonNetwork.room.CustomProperties["pass"]);
		int team = PlayerSpawner.TeamId;
		Run("press SwitchTeamButton");
		Assert.NotEqual(team, PlayerSpawner.TeamId);
		Assert.Equal(PlayerSpawner.TeamId, PlayerSpawner.myScoreCounter.teamId);
		Run("press RespawnButton");
		Run("press ChatButton");
		Run("press ChatMessage2");
		Assert.NotEmpty(Object.FindObjectsOfType<ChatMessage>());
		Run("wait 1");
		Assert.Contains(Object.FindObjectsOfType<ScoreRow>(), r => r.nameText.text == PhotonNetwork.player.NickName);

		Run("wait 11");
		Assert.Equal(150f, PhotonNetwork.player.CustomProperties["Ping"]);
		Assert.True(PhotonNetwork.connected);

		// A death that no one is credited for shows on the scoreboard.
		Player.GetComponent<CharacterStats>().TakeDamage(Bullet.DamageType.Ballistic, 10000f, 1f, Vector3.zero, Vector3.zero, 0f, 0f, -777);
		Run("wait 1");
		Assert.Contains(Object.FindObjectsOfType<ScoreRow>(), r => r.nameText.text == PhotonNetwork.player.NickName && r.deathsText.text == "1");

		// Losing the connection in a match returns to the menu and shows the disconnected
		// notification.
		PhotonNetwork.Disconnect();
		Run("wait 3");
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(Find<MenuManager>().disconnectedNotificationScreen.ScreenActivated);
	}

	[Fact]
	public void Ping_OverTheLimitClearsTheManualRegionAndReturnsToTheMenu()
	{
		Boot();
		Run("press SettingsButton");
		Run("set RegionDropdown Asia");
		// The chosen region is saved in lower case. Passing the ping limit later clears it,
		// disconnects and returns to the menu with the ping notification.
		Assert.Equal("asia", PlayerPrefs.GetString("PUNCloudManualRegion"));
		Run("press BackButton");
		Run("wait 0.5");
		Run("press MultiplayerButton");
		Run("wait 0.5");
		PhotonNetwork.networkingPeer.RoundTripTime = 250;
		CreateServer("Arena", "", 3);
		Run("wait 14");
		Assert.False(PhotonNetwork.connected);
		Assert.Equal("", PlayerPrefs.GetString("PUNCloudManualRegion"));
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(Find<MenuManager>().disconnectedPingNotificationScreen.ScreenActivated);
	}
}
