using System.Linq;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
	void Connect()
	{
		Boot();
		Run("call MultiplayerButton/ChangeModeButton.ChangeMode");
		Run("wait 0.5");
	}

	void CreateServer(string name, string password, int mode)
	{
		Run("call MultiplayerUIManager.ActivateServerCreateScreen");
		Run("set ServerNameInput " + name);
		Run("set ServerPasswordInput " + password);
		Run("set ServerModeDropdown " + mode);
		Run("set PlayerCountSlider 6");
		Run("call MultiplayerUIServerCreate.CreateRoom");
		Run("wait 3");
	}

	/// <summary>Rooms other hosts made and left open, as the lobby lists them; made before the
	/// player opens the multiplayer screen.</summary>
	void BootWithRooms(params (string version, string password)[] rooms)
	{
		Boot();
		PhotonNetwork.ConnectUsingSettings("1");
		EngineHost.Run(0.1f);
		foreach (var r in rooms)
		{
			PhotonNetwork.CreateRoom(null, new RoomOptions
			{
				MaxPlayers = 4,
				CustomRoomPropertiesForLobby = new[] { "game", "version", "pass", "name", "map", "mode", "diff" },
				CustomRoomProperties = new ExitGames.Client.Photon.Hashtable { { "game", "tpsgame" }, { "version", r.version }, { "pass", r.password }, { "name", "Other" }, { "map", "2" }, { "mode", "1" }, { "diff", "3" } }
			}, null);
			EngineHost.Run(0.1f);
			PhotonNetwork.LeaveRoom();
			EngineHost.Run(0.1f);
		}
		PhotonNetwork.Disconnect();
		Run("call MultiplayerButton/ChangeModeButton.ChangeMode");
		Run("wait 0.5");
	}

	void Browse()
	{
		Run("call MultiplayerUIManager.ActivateServerBrowserScreen");
		Run("wait 3.5");
		Run("call RefreshButton/Button.Press");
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
		Assert.Equal("0/4", row.playersText.text);
		Assert.Equal("DEATHMATCH", row.modeText.text);
		Run("call ServerRow(Clone)/Button.Press");
		Assert.Equal(row.highlightedColor, row.backgroundImage.color);
		Assert.Equal(Object.FindObjectsOfType<ServerListElementUI>()[0].RoomName, Find<NetworkLauncher>().SelectedRoomName);
	}

	[Fact]
	public void N4_JoiningChecksVersionAndPassword()
	{
		BootWithRooms(("9", ""));
		Browse();
		Run("call ServerRow(Clone)/Button.Press");
		Run("call JoinButton/Button.Press");
		Assert.True(Find<NetworkLauncher>().serverIsNewerInfoPanel.ScreenActivated);
		Assert.False(PhotonNetwork.inRoom);

		BootWithRooms(("0", "secret"));
		Browse();
		Run("call ServerRow(Clone)/Button.Press");
		Run("call JoinButton/Button.Press");
		Assert.True(Find<MultiplayerUIPasswordCheck>().ScreenActivated);
		Run("set PasswordInput guess");
		Run("call CheckPasswordButton/Button.Press");
		Run("wait 0.5");
		Assert.False(PhotonNetwork.inRoom);
		Run("set PasswordInput secret");
		Run("call CheckPasswordButton/Button.Press");
		Run("wait 3");
		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal("game_level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void N5_QuickJoinJoinsAnOpenRoomOrReportsFailure()
	{
		BootWithRooms(("0", "secret"));
		Run("call QuickJoinButton/Button.Press");
		Run("wait 0.2");
		Assert.Contains("OnPhotonRandomJoinFailed", TextOf("FeedbackText"));
		Assert.False(PhotonNetwork.inRoom);

		BootWithRooms(("0", "secret"), ("0", ""));
		Run("call QuickJoinButton/Button.Press");
		Run("wait 3");
		Assert.True(PhotonNetwork.inRoom);
		Assert.Equal("", PhotonNetwork.room.CustomProperties["pass"]);
		Assert.Equal("game_level1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void N6_OnlineMatchChatScoresTeamsPingAndDisconnect()
	{
		Connect();
		CreateServer("Arena", "", 3);
		Run("call GameManager.RespawnPlayer");
		Run("call ChatButton/Button.Press");
		Run("call ChatMessage2/Button.Press");
		Assert.NotEmpty(Object.FindObjectsOfType<ChatMessage>());
		Run("wait 1");
		Assert.Contains(Object.FindObjectsOfType<ScoreRow>(), r => r.nameText.text == PhotonNetwork.player.NickName);

		int team = PlayerSpawner.TeamId;
		Run("call PlayerSpawner.TeamSwitch");
		Assert.NotEqual(team, PlayerSpawner.TeamId);
		Assert.Equal(PlayerSpawner.TeamId, PlayerSpawner.myScoreCounter.teamId);

		Run("wait 11");
		Assert.NotNull(PhotonNetwork.player.CustomProperties["Ping"]);

		PhotonNetwork.Disconnect();
		Run("wait 3");
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(Find<MenuManager>().disconnectedNotificationScreen.ScreenActivated);
	}
}
