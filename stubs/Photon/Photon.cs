// Stand-in for Photon PUN classic (the game's network layer and its cloud server): one client in
// this process. Offline mode as PUN has it (a room at once, this client its master). Online,
// connecting answers on a later frame; rooms created in this process are listed with their lobby
// properties; RPCs reach the [PunRPC] methods of the view's components for the targets that
// include this client; the owner's OnPhotonSerializeView gets a writing stream.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key]
		{
			get { return TryGetValue(key, out object v) ? v : null; }
			set { base[key] = value; }
		}
	}

	// The client and the stand-in server share one process: no delay between them, so the
	// measured round trip and its variance are 0 unless a test sets them.
	public class PhotonPeer
	{
		public int RoundTripTime;
		public int RoundTripTimeVariance;
		public int ResentReliableCommands;
	}
}

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }
public enum PhotonLogLevel { ErrorsOnly, Informational, Full }
public enum CloudRegionCode { eu = 0, us = 1, asia = 2, jp = 3, au = 5, usw = 6, sa = 7, cae = 8, kr = 9, @in = 10, ru = 11, rue = 12, none = 4 }

public class Region
{
	public static CloudRegionCode Parse(string codeAsString)
	{
		return Enum.TryParse(codeAsString, true, out CloudRegionCode code) ? code : CloudRegionCode.none;
	}
}

public class NetworkingPeer : ExitGames.Client.Photon.PhotonPeer
{
	public CloudRegionCode CloudRegion = CloudRegionCode.none;
}

public class AuthenticationValues
{
	public string UserId;
	public AuthenticationValues(string userId) { UserId = userId; }
}

public class TypedLobby { }

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonPlayer
{
	public readonly int ID;
	public string NickName = "";
	public Hashtable CustomProperties { get; private set; } = new Hashtable();

	public PhotonPlayer(int id) { ID = id; }

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (expectedValues != null && expectedValues.Any(e => !Equals(CustomProperties[e.Key], e.Value))) return;
		foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
		PhotonNetwork.SendMonoMessage("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
	}

	public override string ToString() { return "#" + ID + " '" + NickName + "'"; }
}

public static class ScoreExtensions
{
	public static void SetScore(this PhotonPlayer player, int newScore)
	{
		player.SetCustomProperties(new Hashtable { { "score", newScore } });
	}

}

public class RoomInfo
{
	public string Name { get; internal set; }
	public Hashtable CustomProperties { get; internal set; } = new Hashtable();
	public bool IsOpen { get; set; } = true;
	public bool IsVisible { get; set; } = true;
	public byte MaxPlayers { get; set; }
	public int PlayerCount { get; internal set; }
}

public class Room : RoomInfo
{
	internal string[] lobbyProperties = new string[0];

	internal Room(string name, RoomOptions options)
	{
		Name = name;
		IsOpen = options.IsOpen;
		IsVisible = options.IsVisible;
		MaxPlayers = options.MaxPlayers;
		if (options.CustomRoomProperties != null) foreach (var p in options.CustomRoomProperties) CustomProperties[p.Key] = p.Value;
		lobbyProperties = options.CustomRoomPropertiesForLobby ?? new string[0];
	}

	// What the lobby sees of the room: only the properties listed for the lobby.
	internal RoomInfo LobbyView()
	{
		var info = new RoomInfo { Name = Name, IsOpen = IsOpen, IsVisible = IsVisible, MaxPlayers = MaxPlayers, PlayerCount = PlayerCount };
		foreach (string key in lobbyProperties) if (CustomProperties.ContainsKey(key)) info.CustomProperties[key] = CustomProperties[key];
		return info;
	}

}

public class RoomOptions
{
	public bool IsVisible = true;
	public bool IsOpen = true;
	public byte MaxPlayers;
	public Hashtable CustomRoomProperties;
	public string[] CustomRoomPropertiesForLobby;
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view) { this.sender = sender; this.timestamp = timestamp; photonView = view; }
	public override string ToString() { return string.Format("[PhotonMessageInfo: Sender='{0}' Senttime={1}]", sender, timestamp); }
}

public class PhotonStream
{
	readonly List<object> data;
	int readIndex;
	public bool isWriting { get; private set; }
	public bool isReading { get { return !isWriting; } }

	public PhotonStream(bool write, object[] incoming)
	{
		isWriting = write;
		data = incoming == null ? new List<object>() : new List<object>(incoming);
	}

	public void SendNext(object obj) { if (isWriting) data.Add(obj); }
	public object ReceiveNext() { return isReading && readIndex < data.Count ? data[readIndex++] : null; }
	public object[] ToArray() { return data.ToArray(); }
}

public class PhotonView : MonoBehaviour
{
	public int viewID;
	public int ownerId;
	public bool isSceneView { get { return ownerId == 0; } }
	public bool isMine { get { return ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID || PhotonNetwork.offlineMode; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.inRoom)
		{
			Debug.LogError("PhotonView.RPC " + methodName + " not sent: the client is not in a room.");
			return;
		}
		// Only this client exists, so Others and OthersBuffered reach nobody and MasterClient
		// reaches nobody unless this client is master; buffered and via-server targets run at once
		// like All and nothing is stored for later joiners, whereas Photon's server keeps buffered
		// RPCs and sends calls to the other clients in the room.
		bool local = target != PhotonTargets.Others && target != PhotonTargets.OthersBuffered
			&& (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient);
		if (!local) return;
		var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		int calls = 0;
		foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name != methodName || !m.IsDefined(typeof(PunRPC), true)) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = parameters ?? new object[0];
				if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo)) args = args.Concat(new object[] { info }).ToArray();
				if (ps.Length != args.Length) continue;
				calls++;
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { EngineHost.ReportException(e.InnerException, mb, methodName); }
			}
		if (calls == 0) Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute.");
	}

	/// <summary>
	/// The written stream is dropped here; in PUN its values go to the matching view on other
	/// clients, which read them in their own OnPhotonSerializeView.
	/// </summary>
	internal void Serialize()
	{
		var stream = new PhotonStream(true, null);
		var info = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time, this);
		foreach (IPunObservable o in GetComponents<IPunObservable>()) o.OnPhotonSerializeView(stream, info);
	}
}

namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		PhotonView view;
		public PhotonView photonView { get { if (view == null) view = GetComponent<PhotonView>(); return view; } }

		public virtual void OnConnectedToMaster() { }
		public virtual void OnDisconnectedFromPhoton() { }
		public virtual void OnJoinedLobby() { }
		public virtual void OnJoinedRoom() { }
		public virtual void OnMasterClientSwitched(PhotonPlayer newMasterClient) { }
		public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
		public virtual void OnReceivedRoomListUpdate() { }
	}
}

// Runs the client's queued answers on later frames and the views' serialization.
internal class PhotonHandler : MonoBehaviour
{
	float serializeTimer;

	void Update()
	{
		PhotonNetwork.RunQueued();
		if (!PhotonNetwork.inRoom) return;
		serializeTimer += Time.deltaTime;
		if (serializeTimer < 1f / Mathf.Max(1, PhotonNetwork.sendRateOnSerialize)) return;
		serializeTimer = 0f;
		foreach (PhotonView v in FindObjectsOfType<PhotonView>()) if (v.isMine) v.Serialize();
	}
}

public static class PhotonNetwork
{
	static bool offline, isConnected, inLobby;
	static readonly List<Room> rooms = new List<Room>();
	static readonly List<(int frame, Action action)> queue = new List<(int, Action)>();
	static PhotonHandler handler;
	static int lastViewId;
	static readonly List<GameObject> instantiated = new List<GameObject>();

	public static PhotonLogLevel logLevel = PhotonLogLevel.ErrorsOnly;
	public static bool automaticallySyncScene;
	public static bool isMessageQueueRunning = true;
	public static int sendRate = 20, sendRateOnSerialize = 10;
	public static AuthenticationValues AuthValues;
	public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();
	public static PhotonPlayer player { get; private set; } = new PhotonPlayer(-1);
	public static PhotonPlayer masterClient { get; private set; }
	public static Room room { get; private set; }
	public static bool inRoom { get { return room != null; } }
	public static bool connected { get { return offline || isConnected; } }
	public static bool isMasterClient { get { return offline || (inRoom && masterClient == player); } }
	public static double time { get { return Time.realtimeSinceStartup; } }
	public static PhotonPlayer[] playerList { get { return inRoom ? new[] { player } : new PhotonPlayer[0]; } }
	/// <summary>
	/// Only this client is ever listed: playerList holds it alone in a room and otherPlayers is
	/// always empty, whereas PUN lists everyone in the room.
	/// </summary>
	public static PhotonPlayer[] otherPlayers { get { return new PhotonPlayer[0]; } }
	public static int GetPing() { return networkingPeer.RoundTripTime; }

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && isConnected) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
			offline = value;
			if (offline)
			{
				SendMonoMessage("OnConnectedToMaster");
			}
			else
			{
				LeaveCurrentRoom();
			}
		}
	}

	internal static void ResetState()
	{
		offline = isConnected = inLobby = false;
		rooms.Clear();
		queue.Clear();
		instantiated.Clear();
		room = null;
		masterClient = null;
		player = new PhotonPlayer(-1);
		lastViewId = 0;
		isMessageQueueRunning = true;
		automaticallySyncScene = false;
		networkingPeer.RoundTripTime = networkingPeer.RoundTripTimeVariance = 0;
	}

	// Answers arrive on a later frame, as from a server.
	static void Later(Action action)
	{
		if (!handler)
		{
			var go = new GameObject("PhotonMono");
			handler = go.AddComponent<PhotonHandler>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		}
		queue.Add((Time.frameCount, action));
	}

	internal static void RunQueued()
	{
		foreach (var item in queue.Where(q => q.frame < Time.frameCount).ToList())
		{
			queue.Remove(item);
			item.action();
		}
	}

	internal static void SendMonoMessage(string method, params object[] args)
	{
		foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
			if (mb.isActiveAndEnabled && !Messages.Send(mb, method, args) && args.Length > 0) Messages.Send(mb, method);
	}

	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (offline || isConnected) { Debug.LogWarning("ConnectUsingSettings() failed: already connected."); return false; }
		Later(() =>
		{
			isConnected = true;
			SendMonoMessage("OnConnectedToMaster");
			inLobby = true;
			SendMonoMessage("OnJoinedLobby");
			SendMonoMessage("OnReceivedRoomListUpdate");
		});
		return true;
	}

	public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
	{
		networkingPeer.CloudRegion = region;
		return ConnectUsingSettings(gameVersion);
	}

	public static void Disconnect()
	{
		if (offline)
		{
			offline = false;
			LeaveCurrentRoom();
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (!isConnected) return;
		// The connection drops at once; the callback comes on a later frame.
		LeaveCurrentRoom();
		isConnected = inLobby = false;
		Later(() => SendMonoMessage("OnDisconnectedFromPhoton"));
	}

	public static RoomInfo[] GetRoomList()
	{
		if (offline || !inLobby || inRoom) return new RoomInfo[0];
		return rooms.Where(r => r.IsVisible).Select(r => r.LobbyView()).ToArray();
	}

	static void Answer(Action action)
	{
		if (offline) action(); else Later(action);
	}

	public static bool CreateRoom(string roomName) { return CreateRoom(roomName, new RoomOptions(), null); }
	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (!connected || inRoom) { Debug.LogError("CreateRoom failed: the client is not on the master server or is in a room."); return false; }
		roomName = roomName ?? Guid.NewGuid().ToString();
		if (!offline && rooms.Any(r => r.Name == roomName))
		{
			Later(() => SendMonoMessage("OnPhotonCreateRoomFailed", new object[] { (short)32766, "A game with the specified id already exist." }));
			return true;
		}
		var created = new Room(roomName, roomOptions ?? new RoomOptions());
		if (!offline) rooms.Add(created);
		Answer(() =>
		{
			Enter(created);
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		// In offline mode this fails with an error, whereas PUN enters an offline room of that
		// name at once.
		if (offline) { Debug.LogError("JoinRoom failed: in offline mode."); return false; }
		if (!isConnected || inRoom) { Debug.LogError("JoinRoom failed: the client is not on the master server or is in a room."); return false; }
		Later(() =>
		{
			Room r = rooms.FirstOrDefault(x => x.Name == roomName);
			if (r == null || !r.IsOpen || (r.MaxPlayers > 0 && r.PlayerCount >= r.MaxPlayers))
			{
				SendMonoMessage("OnPhotonJoinRoomFailed", new object[] { (short)32758, r == null ? "Game does not exist" : "Game closed or full" });
				return;
			}
			Enter(r);
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!connected || inRoom) { Debug.LogError("JoinRandomRoom failed: the client is not on the master server or is in a room."); return false; }
		Answer(() =>
		{
			// Offline, this answers with a failed random join, whereas PUN enters an offline room
			// at once.
			Room r = offline ? null : rooms.FirstOrDefault(x => x.IsOpen && x.IsVisible
				&& (x.MaxPlayers == 0 || x.PlayerCount < x.MaxPlayers)
				&& (expectedMaxPlayers == 0 || x.MaxPlayers == expectedMaxPlayers)
				&& (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(p => Equals(x.LobbyView().CustomProperties[p.Key], p.Value))));
			if (r == null)
			{
				SendMonoMessage("OnPhotonRandomJoinFailed", new object[] { new object[] { (short)32760, "No match found" } });
				return;
			}
			Enter(r);
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	static void Enter(Room r)
	{
		room = r;
		r.PlayerCount++;
		// The actor number is the room's player count after joining, so after someone leaves a
		// number can repeat; Photon's server never reuses an actor number within a room.
		player = new PhotonPlayer(r.PlayerCount) { NickName = player.NickName };
		masterClient = r.PlayerCount == 1 ? player : null;
		inLobby = false;
	}

	static void LeaveCurrentRoom()
	{
		if (room == null) return;
		room.PlayerCount--;
		room = null;
		masterClient = null;
		instantiated.Clear();
	}

	public static bool LeaveRoom(bool becomeInactive = true)
	{
		if (!inRoom) return false;
		LeaveCurrentRoom();
		if (offline)
		{
			SendMonoMessage("OnLeftRoom");
			return true;
		}
		Later(() =>
		{
			SendMonoMessage("OnLeftRoom");
			inLobby = true;
			SendMonoMessage("OnConnectedToMaster");
			SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
	{
		if (!inRoom || masterClientPlayer == null || !playerList.Contains(masterClientPlayer)) return false;
		masterClient = masterClientPlayer;
		SendMonoMessage("OnMasterClientSwitched", masterClientPlayer);
		return true;
	}

	/// <summary>
	/// automaticallySyncScene and the message queue are left alone here; PUN's LoadLevel pauses the
	/// queue and, with sync on, has the master publish the level for the other clients.
	/// </summary>
	public static void LoadLevel(string levelName)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(levelName);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
	{
		return Instantiate(prefabName, position, rotation, group, null);
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		return Spawn(prefabName, position, rotation, data, player.ID);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
	{
		if (!isMasterClient) { Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room."); return null; }
		return Spawn(prefabName, position, rotation, data, 0);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner)
	{
		if (!inRoom) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room."); return null; }
		GameObject prefab = Resources.Load<GameObject>(prefabName);
		if (prefab == null) { Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder."); return null; }
		GameObject go;
		using (EngineHost.DeferMessages())
		{
			go = UnityEngine.Object.Instantiate(prefab, position, rotation);
			foreach (PhotonView v in go.GetComponentsInChildren<PhotonView>(true))
			{
				v.viewID = ++lastViewId;
				v.ownerId = owner;
			}
		}
		instantiated.Add(go);
		return go;
	}

	/// <summary>
	/// Any object is destroyed here; PUN lets only the owner or the master client destroy a
	/// networked object and logs an error otherwise.
	/// </summary>
	public static void Destroy(GameObject targetGo)
	{
		instantiated.Remove(targetGo);
		UnityEngine.Object.Destroy(targetGo);
	}

	public static void DestroyAll()
	{
		if (!isMasterClient) return;
		foreach (GameObject go in instantiated.ToList()) if (go) UnityEngine.Object.Destroy(go);
		instantiated.Clear();
	}
}
