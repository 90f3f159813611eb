// Stand-in for Photon PUN's PhotonNetwork: one client per process. Without a server setting it plays against
// an in-process stand-in server, all synchronous; with PHOTON_SERVER=host:port it reaches the stand-in server
// of stubs/PhotonServer, shared by the games on this machine, and applies what arrives in the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
	public class ServerSettings
	{
		public AppSettings AppSettings = new AppSettings();
	}

	public static class PhotonNetwork
	{
		// The room property that carries the master's scene to clients joining with AutomaticallySyncScene.
		private const string sceneKey = "curScn";

		private static readonly List<object> callbackTargets = new List<object>();
		private static readonly List<Room> serverRooms = new List<Room>();
		private static ClientState state = ClientState.PeerCreated;
		internal static bool instantiating;
		// The connection to the stand-in server that PHOTON_SERVER names; null for the in-process one.
		private static ServerLink link;
		private static bool inLobby;
		private static int playersInRooms;
		// The rooms last listed to this client, as the server sent them: Photon lists only what changed.
		private static readonly Dictionary<string, string> listedRooms = new Dictionary<string, string>();

		/// <summary>
		/// A fresh object with default settings, whereas PUN reads its PhotonServerSettings asset
		/// from Resources.
		/// </summary>
		public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
		public static bool AutomaticallySyncScene { get; set; }
		public static Photon.Realtime.Player LocalPlayer { get; } = new Photon.Realtime.Player();
		public static Room CurrentRoom { get; private set; }
		internal static bool InRoom { get { return CurrentRoom != null; } }

		// Nothing names the player, so its nick name stays Photon's default.
		public static string NickName { get { return ""; } }

		// Offline this client is always the master.
		public static bool IsMasterClient { get { return OfflineMode || CurrentRoom != null && CurrentRoom.masterClient == LocalPlayer; } }

		public static Photon.Realtime.Player[] PlayerList { get { return CurrentRoom == null ? new Photon.Realtime.Player[0] : CurrentRoom.players.ToArray(); } }

		public static int CountOfPlayersInRooms
		{
			get
			{
				if (link != null) return playersInRooms;
				int count = 0;
				foreach (Room room in serverRooms) count += room.players.Count;
				return count;
			}
		}

		public static ClientState NetworkClientState
		{
			get
			{
				if (OfflineMode) return CurrentRoom != null ? ClientState.Joined : ClientState.ConnectedToMasterServer;
				return state;
			}
		}

		/// <summary>
		/// Setting it only stores the flag, whereas PUN, on turning offline mode on, calls
		/// OnConnectedToMaster on its callback targets at once.
		/// </summary>
		public static bool OfflineMode { get; set; }

		// For the engine host's Runner.Reset: a fresh, unconnected client.
		internal static void ResetState()
		{
			if (link != null) link.Close();
			link = null;
			inLobby = false;
			callbackTargets.Clear();
			serverRooms.Clear();
			state = ClientState.PeerCreated;
			OfflineMode = false;
			CurrentRoom = null;
			AutomaticallySyncScene = false;
			LocalPlayer.CustomProperties.Clear();
			PhotonView.ResetState();
		}

		public static void AddCallbackTarget(object target)
		{
			if (!callbackTargets.Contains(target)) callbackTargets.Add(target);
		}

		public static void RemoveCallbackTarget(object target)
		{
			callbackTargets.Remove(target);
		}

		private static void Callback<T>(Action<T> call) where T : class
		{
			foreach (object target in callbackTargets.ToArray()) {
				if (target is UnityEngine.Object obj && obj == null) continue;
				T callbackTarget = target as T;
				if (callbackTarget == null) continue;
				try {
					call(callbackTarget);
				} catch (Exception e) {
					Debug.LogError("Exception in a Photon callback: " + e);
				}
			}
		}

		#region Connection

		// The in-process stand-in master answers at once; the one that PHOTON_SERVER names once reached.
		public static bool ConnectUsingSettings()
		{
			string server = Environment.GetEnvironmentVariable("PHOTON_SERVER");
			if (!string.IsNullOrEmpty(server)) {
				link = ServerLink.Open(server);
				if (link == null) return false;
			}
			// The state changes here with no callback, where PUN calls OnConnectedToMaster on its
			// callback targets once the master server is reached.
			state = ClientState.ConnectedToMasterServer;
			Debug.Log("Connected to the stand-in master server" + (link != null ? " at " + server : "") + " with version " + PhotonServerSettings.AppSettings.AppVersion);
			return true;
		}

		// The peer goes back to its created state, so that it can connect again or go offline.
		public static void Disconnect()
		{
			OfflineMode = false;
			// The stand-in server lets a client whose connection closes leave its room.
			if (link != null) link.Close();
			else if (CurrentRoom != null) LeaveServerRoom();
			CurrentRoom = null;
			// No OnDisconnected callback follows here, unlike PUN, which tells its connection
			// callback targets the cause of every disconnect.
			state = ClientState.PeerCreated;
			link = null;
			inLobby = false;
		}

		#endregion

		#region Matchmaking

		public static bool CreateRoom(string roomName, RoomOptions roomOptions)
		{
			if (OfflineMode) return EnterOfflineRoom(roomName, roomOptions.CustomRoomProperties);
			if (!ReadyForMatchmaking("CreateRoom")) return false;
			if (link != null) {
				link.Send(new JsonObject {
					["op"] = "create", ["room"] = roomName, ["maxPlayers"] = roomOptions.MaxPlayers, ["open"] = roomOptions.IsOpen,
					["visible"] = roomOptions.IsVisible, ["properties"] = ServerLink.Encode(roomOptions.CustomRoomProperties),
					["lobbyKeys"] = new JsonArray((roomOptions.CustomRoomPropertiesForLobby ?? new string[0]).Select(k => (JsonNode)k).ToArray()),
					["playerProperties"] = ServerLink.Encode(LocalPlayer.CustomProperties)
				});
				return true;
			}
			if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
			if (FindServerRoom(roomName) != null) {
				Callback<IMatchmakingCallbacks>(target => target.OnCreateRoomFailed(32766, "A room of that name is already open."));
				return true;
			}
			Hashtable properties = new Hashtable();
			RoomInfo.Merge(properties, roomOptions.CustomRoomProperties);
			Room room = new Room(roomName, roomOptions.MaxPlayers, properties);
			serverRooms.Add(room);
			room.Add(LocalPlayer);
			EnterRoom(room, true);
			return true;
		}

		public static bool JoinRoom(string roomName)
		{
			if (OfflineMode) return EnterOfflineRoom(roomName, null);
			if (!ReadyForMatchmaking("JoinRoom")) return false;
			if (link != null) {
				link.Send(new JsonObject { ["op"] = "join", ["room"] = roomName, ["playerProperties"] = ServerLink.Encode(LocalPlayer.CustomProperties) });
				return true;
			}
			Room room = FindServerRoom(roomName);
			if (room == null)
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRoomFailed(32758, "No room of that name."));
			else if (IsFull(room))
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRoomFailed(32765, "That room is full."));
			else
				JoinServerRoom(room);
			return true;
		}

		public static bool JoinRandomRoom()
		{
			if (OfflineMode) return EnterOfflineRoom("offline room", null);
			if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
			if (link != null) {
				link.Send(new JsonObject { ["op"] = "joinAny", ["playerProperties"] = ServerLink.Encode(LocalPlayer.CustomProperties) });
				return true;
			}
			Room room = serverRooms.Find(r => !IsFull(r));
			if (room == null)
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRandomFailed(32760, "No open room to join."));
			else
				JoinServerRoom(room);
			return true;
		}

		// The stand-in server lists its visible rooms, each with the properties its host shows in the lobby,
		// and sends the list again whenever its rooms change; a game on its own has none to list.
		public static bool JoinLobby()
		{
			if (!ReadyForMatchmaking("JoinLobby")) return false;
			if (link != null) {
				link.Send(new JsonObject { ["op"] = "lobby" });
				return true;
			}
			Callback<ILobbyCallbacks>(target => target.OnJoinedLobby());
			Callback<ILobbyCallbacks>(target => target.OnRoomListUpdate(new List<RoomInfo>()));
			return true;
		}

		public static bool LeaveRoom()
		{
			if (CurrentRoom == null) {
				Debug.Log("LeaveRoom: not in a room.");
				return false;
			}
			if (!OfflineMode) {
				LeaveServerRoom();
				state = ClientState.ConnectedToMasterServer;
			}
			CurrentRoom = null;
			Callback<IMatchmakingCallbacks>(target => target.OnLeftRoom());
			return true;
		}

		private static bool ReadyForMatchmaking(string operation)
		{
			if (state == ClientState.ConnectedToMasterServer) return true;
			Debug.LogError(operation + ": not connected to the server (" + state + ").");
			return false;
		}

		private static Room FindServerRoom(string roomName)
		{
			return serverRooms.Find(r => r.Name == roomName);
		}

		private static bool IsFull(Room room)
		{
			return room.MaxPlayers > 0 && room.players.Count >= room.MaxPlayers;
		}

		private static bool EnterOfflineRoom(string roomName, Hashtable properties)
		{
			if (CurrentRoom != null) {
				Debug.LogError("Offline, a room is entered only after leaving the last one.");
				return false;
			}
			Hashtable roomProperties = new Hashtable();
			RoomInfo.Merge(roomProperties, properties);
			Room room = new Room(string.IsNullOrEmpty(roomName) ? "offline room" : roomName, 1, roomProperties);
			room.Add(LocalPlayer);
			CurrentRoom = room;
			Callback<IMatchmakingCallbacks>(target => target.OnCreatedRoom());
			Callback<IMatchmakingCallbacks>(target => target.OnJoinedRoom());
			return true;
		}

		private static void JoinServerRoom(Room room)
		{
			room.Add(LocalPlayer);
			EnterRoom(room, false);
		}

		private static void EnterRoom(Room room, bool created)
		{
			CurrentRoom = room;
			inLobby = false;
			state = ClientState.Joined;
			if (created) Callback<IMatchmakingCallbacks>(target => target.OnCreatedRoom());
			Callback<IMatchmakingCallbacks>(target => target.OnJoinedRoom());

			// The absent host's scene is loaded as Photon's scene sync would.
			object scene = room.CustomProperties[sceneKey];
			if (AutomaticallySyncScene && !created && scene != null) {
				if (scene is int) SceneManager.LoadScene((int)scene);
				else SceneManager.LoadScene(scene.ToString());
			}
		}

		private static void LeaveServerRoom()
		{
			if (link != null) {
				link.Send(new JsonObject { ["op"] = "leave" });
				return;
			}
			Room room = CurrentRoom;
			// This client is master only of a room it is alone in, so leaving never hands the master on.
			room.players.Remove(LocalPlayer);
			if (room.players.Count == 0) serverRooms.Remove(room);
		}

		#endregion

		#region Scenes and objects

		public static void LoadLevel(string levelName)
		{
			SetRoomScene(levelName);
			// The scene loads at once through LoadScene, where PUN starts an asynchronous load and
			// pauses its message queue meanwhile.
			SceneManager.LoadScene(levelName);
		}

		private static void SetRoomScene(object level)
		{
			if (AutomaticallySyncScene && CurrentRoom != null && IsMasterClient) CurrentRoom.SetCustomProperties(new Hashtable { { sceneKey, level } });
		}

		// Clones a Resources prefab; its views get this client's next IDs, the other clients are told, then
		// OnPhotonInstantiate runs before returning.
		public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
		{
			if (CurrentRoom == null) {
				Debug.LogError("Instantiate: not in a room (" + NetworkClientState + ").");
				return null;
			}
			GameObject prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null) {
				Debug.LogError("Instantiate: no prefab " + prefabName + " in Resources.");
				return null;
			}
			int[] viewIds = prefab.GetComponentsInChildren<PhotonView>(true).Select(v => PhotonView.NextFreeId(LocalPlayer.actorNumber * 1000)).ToArray();
			// The group argument is neither sent nor used, unlike PUN, which sends the
			// instantiation in that interest group.
			Send(new JsonObject {
				["op"] = "instantiate", ["prefab"] = prefabName, ["position"] = ServerLink.Encode(position),
				["rotation"] = ServerLink.Encode(rotation), ["views"] = ServerLink.Encode(viewIds)
			});
			return Spawn(prefab, prefabName, position, rotation, LocalPlayer.actorNumber, viewIds);
		}

		private static GameObject Spawn(GameObject prefab, string prefabName, Vector3 position, Quaternion rotation, int owner, int[] viewIds)
		{
			GameObject instance;
			instantiating = true;
			try {
				instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
			} finally {
				instantiating = false;
			}

			PhotonView[] views = instance.GetComponentsInChildren<PhotonView>(true);
			if (views.Length == 0) Debug.LogError("Instantiate: " + prefabName + " has no PhotonView.");
			for (int i = 0; i < views.Length && i < viewIds.Length; i++) views[i].SetInstantiated(owner, viewIds[i]);

			// OnPhotonInstantiate gets an empty info here, where PUN fills in the sender, the view
			// and the time sent.
			PhotonMessageInfo info = new PhotonMessageInfo();
			foreach (MonoBehaviour component in instance.GetComponents<MonoBehaviour>()) {
				IPunInstantiateMagicCallback callback = component as IPunInstantiateMagicCallback;
				if (callback == null) continue;
				try {
					callback.OnPhotonInstantiate(info);
				} catch (Exception e) {
					Debug.LogError("Exception in OnPhotonInstantiate of " + prefabName + ": " + e);
				}
			}
			return instance;
		}

		#endregion

		#region Stand-in server

		// To the stand-in server, when this client is in one of its rooms.
		internal static void Send(JsonObject message)
		{
			if (link != null && CurrentRoom != null) link.Send(message);
		}

		// In the frame loop: applies what the stand-in server sent, pausing while a scene loads, as PUN
		// holds its messages during a level load until the scene's Starts have run.
		internal static void Dispatch()
		{
			JsonObject message;
			while (link != null && !SceneManager.loading && link.TryTake(out message)) {
				try {
					Apply(message);
				} catch (Exception e) {
					Debug.LogError("Exception applying " + message["op"] + " from the Photon stand-in server: " + e);
				}
			}
		}

		private static void Apply(JsonObject message)
		{
			string op = (string)message["op"];
			switch (op) {
				case "joined":
					Room joined = new Room((string)message["room"], (int)message["maxPlayers"], ServerLink.DecodeTable(message["properties"]));
					int actor = (int)message["actor"];
					foreach (JsonNode entry in message["players"].AsArray()) {
						Photon.Realtime.Player player = (int)entry["actor"] == actor ? LocalPlayer : new Photon.Realtime.Player();
						player.actorNumber = (int)entry["actor"];
						RoomInfo.Merge(player.CustomProperties, ServerLink.DecodeTable(entry["properties"]));
						joined.players.Add(player);
					}
					joined.masterClient = joined.players.Find(p => p.actorNumber == (int)message["master"]);
					EnterRoom(joined, (bool)message["created"]);
					return;
				case "failed":
					short code = (short)(int)message["code"];
					string text = (string)message["message"];
					switch ((string)message["call"]) {
						case "create": Callback<IMatchmakingCallbacks>(target => target.OnCreateRoomFailed(code, text)); break;
						case "join": Callback<IMatchmakingCallbacks>(target => target.OnJoinRoomFailed(code, text)); break;
						default: Callback<IMatchmakingCallbacks>(target => target.OnJoinRandomFailed(code, text)); break;
					}
					return;
				case "rooms":
					playersInRooms = (int)message["playersInRooms"];
					if (!inLobby) listedRooms.Clear();
					JsonNode[] rooms = message["rooms"].AsArray().ToArray();
					List<RoomInfo> list = rooms.Where(r => !listedRooms.TryGetValue((string)r["name"], out string listed) || listed != r.ToJsonString())
						.Select(r => new RoomInfo((string)r["name"], (int)r["maxPlayers"], ServerLink.DecodeTable(r["properties"]))).ToList();
					foreach (string name in listedRooms.Keys.Where(n => !rooms.Any(r => (string)r["name"] == n)))
						list.Add(new RoomInfo(name, 0, new Hashtable()) { RemovedFromList = true });
					listedRooms.Clear();
					foreach (JsonNode r in rooms) listedRooms[(string)r["name"]] = r.ToJsonString();
					if (!inLobby) Callback<ILobbyCallbacks>(target => target.OnJoinedLobby());
					inLobby = true;
					Callback<ILobbyCallbacks>(target => target.OnRoomListUpdate(list));
					return;
				case "disconnected":
					Debug.LogError("The Photon stand-in server closed the connection.");
					Disconnect();
					return;
			}

			// The rest are events of the room this client is in.
			Room room = CurrentRoom;
			if (room == null) return;
			int from = (int?)message["from"] ?? 0;
			Photon.Realtime.Player sender = room.players.Find(p => p.actorNumber == from);
			switch (op) {
				case "entered":
					Photon.Realtime.Player entered = new Photon.Realtime.Player();
					entered.actorNumber = (int)message["actor"];
					RoomInfo.Merge(entered.CustomProperties, ServerLink.DecodeTable(message["properties"]));
					room.players.Add(entered);
					break;
				case "left":
					room.players.RemoveAll(p => p.actorNumber == (int)message["actor"]);
					room.masterClient = room.players.Find(p => p.actorNumber == (int)message["master"]);
					PhotonView.DestroyOwnedBy((int)message["actor"]);
					break;
				case "roomProperties":
					Hashtable changes = ServerLink.DecodeTable(message["properties"]);
					RoomInfo.Merge(room.CustomProperties, changes);
					object scene = changes[sceneKey];
					if (AutomaticallySyncScene && scene != null) {
						if (scene is int) SceneManager.LoadScene((int)scene);
						else SceneManager.LoadScene(scene.ToString());
					}
					break;
				case "playerProperties":
					if (sender != null) RoomInfo.Merge(sender.CustomProperties, ServerLink.DecodeTable(message["properties"]));
					break;
				case "instantiate":
					string prefabName = (string)message["prefab"];
					GameObject prefab = Resources.Load<GameObject>(prefabName);
					if (prefab == null) Debug.LogError("Instantiate: no prefab " + prefabName + " in Resources.");
					else Spawn(prefab, prefabName, (Vector3)ServerLink.Decode(message["position"]), (Quaternion)ServerLink.Decode(message["rotation"]),
						from, (int[])ServerLink.Decode(message["views"]));
					break;
				case "rpc":
					int viewId = (int)message["view"];
					PhotonView view = PhotonView.Find(viewId);
					object[] args = message["args"].AsArray().Select(ServerLink.Decode).ToArray();
					if (view == null) Debug.LogError("RPC " + message["method"] + " came for view " + viewId + ", which is not here.");
					else view.Execute((string)message["method"], args);
					break;
			}
		}

		#endregion
	}
}
