// Stand-in for Photon PUN's PhotonNetwork: one client per process and a local stand-in server, all synchronous.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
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

		public static bool OfflineMode { get; set; }

		// For the engine host's Runner.Reset: a fresh, unconnected client.
		internal static void ResetState()
		{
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

		// The local stand-in master answers at once; its rooms of other hosts come from the PHOTON_ROOMS file.
		public static bool ConnectUsingSettings()
		{
			LoadOtherHostsRooms();
			state = ClientState.ConnectedToMasterServer;
			Debug.Log("Connected to the stand-in master server with version " + PhotonServerSettings.AppSettings.AppVersion);
			return true;
		}

		// The peer goes back to its created state, so that it can connect again or go offline.
		public static void Disconnect()
		{
			OfflineMode = false;
			if (CurrentRoom != null) LeaveServerRoom();
			CurrentRoom = null;
			state = ClientState.PeerCreated;
		}

		private static void LoadOtherHostsRooms()
		{
			serverRooms.Clear();
			string path = Environment.GetEnvironmentVariable("PHOTON_ROOMS");
			if (string.IsNullOrEmpty(path)) return;
			try {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path))) {
					foreach (JsonElement entry in doc.RootElement.EnumerateArray()) {
						Hashtable properties = new Hashtable();
						JsonElement value;
						if (entry.TryGetProperty("properties", out value))
							foreach (JsonProperty property in value.EnumerateObject())
								properties[property.Name] = PropertyValue(property.Value);
						int maxPlayers = entry.TryGetProperty("maxPlayers", out value) ? value.GetInt32() : 0;
						Room room = new Room(entry.GetProperty("name").GetString(), maxPlayers, properties);
						// The lobby sees all of the file's properties.
						room.lobbyKeys = new List<object>(properties.Keys).ConvertAll(key => key.ToString()).ToArray();
						int playerCount = entry.TryGetProperty("playerCount", out value) ? value.GetInt32() : 0;
						// The other host's players are in the room but never send anything.
						for (int i = 0; i < playerCount; i++) room.Add(new Photon.Realtime.Player());
						serverRooms.Add(room);
					}
				}
			} catch (Exception e) {
				Debug.LogError("Cannot read the rooms file PHOTON_ROOMS=" + path + ": " + e.Message);
			}
		}

		private static object PropertyValue(JsonElement value)
		{
			int number;
			switch (value.ValueKind) {
				case JsonValueKind.String: return value.GetString();
				case JsonValueKind.Number: return value.TryGetInt32(out number) ? (object)number : value.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
				default: return value.GetRawText();
			}
		}

		#endregion

		#region Matchmaking

		public static bool CreateRoom(string roomName, RoomOptions roomOptions)
		{
			if (OfflineMode) return EnterOfflineRoom(roomName, roomOptions.CustomRoomProperties);
			if (!ReadyForMatchmaking("CreateRoom")) return false;
			if (string.IsNullOrEmpty(roomName)) roomName = Guid.NewGuid().ToString();
			if (FindServerRoom(roomName) != null) {
				Callback<IMatchmakingCallbacks>(target => target.OnCreateRoomFailed(32766, "A game with the specified id already exist."));
				return true;
			}
			Hashtable properties = new Hashtable();
			RoomInfo.Merge(properties, roomOptions.CustomRoomProperties);
			Room room = new Room(roomName, roomOptions.MaxPlayers, properties);
			room.isVisible = roomOptions.IsVisible;
			room.lobbyKeys = roomOptions.CustomRoomPropertiesForLobby;
			serverRooms.Add(room);
			EnterRoom(room, true);
			return true;
		}

		public static bool JoinRoom(string roomName)
		{
			if (OfflineMode) return EnterOfflineRoom(roomName, null);
			if (!ReadyForMatchmaking("JoinRoom")) return false;
			Room room = FindServerRoom(roomName);
			if (room == null)
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRoomFailed(32758, "Game does not exist"));
			else if (IsFull(room))
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRoomFailed(32765, "Game full"));
			else
				EnterRoom(room, false);
			return true;
		}

		public static bool JoinRandomRoom()
		{
			if (OfflineMode) return EnterOfflineRoom("offline room", null);
			if (!ReadyForMatchmaking("JoinRandomRoom")) return false;
			Room room = serverRooms.Find(r => !IsFull(r));
			if (room == null)
				Callback<IMatchmakingCallbacks>(target => target.OnJoinRandomFailed(32760, "No match found"));
			else
				EnterRoom(room, false);
			return true;
		}

		// The lobby lists the server's visible rooms, each with the properties its host shows in the lobby.
		public static bool JoinLobby()
		{
			if (!ReadyForMatchmaking("JoinLobby")) return false;
			Callback<ILobbyCallbacks>(target => target.OnJoinedLobby());
			List<RoomInfo> list = new List<RoomInfo>();
			foreach (Room room in serverRooms)
				if (room.isVisible) list.Add(room.LobbyInfo());
			Callback<ILobbyCallbacks>(target => target.OnRoomListUpdate(list));
			return true;
		}

		public static bool LeaveRoom()
		{
			if (CurrentRoom == null) {
				Debug.Log("PhotonNetwork.LeaveRoom() failed: the client is not in a room.");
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
			Debug.LogError(operation + " failed. Client is not on the master server or not yet ready to call operations. State: " + state);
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
				Debug.LogError("In offline mode the client has to leave its room before entering another.");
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

		private static void EnterRoom(Room room, bool created)
		{
			room.Add(LocalPlayer);
			CurrentRoom = room;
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
			SceneManager.LoadScene(levelName);
		}

		private static void SetRoomScene(object level)
		{
			if (AutomaticallySyncScene && CurrentRoom != null && IsMasterClient) CurrentRoom.CustomProperties[sceneKey] = level;
		}

		// Clones a Resources prefab; its views get this client's next IDs, then OnPhotonInstantiate runs before returning.
		public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
		{
			if (CurrentRoom == null) {
				Debug.LogError("PhotonNetwork.Instantiate() can only instantiate objects when the client is in a room. State: " + NetworkClientState);
				return null;
			}
			GameObject prefab = Resources.Load<GameObject>(prefabName);
			if (prefab == null) {
				Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It is not registered in Resources.");
				return null;
			}

			GameObject instance;
			instantiating = true;
			try {
				instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
			} finally {
				instantiating = false;
			}

			PhotonView[] views = instance.GetComponentsInChildren<PhotonView>(true);
			if (views.Length == 0) Debug.LogError("PhotonNetwork.Instantiate: prefab " + prefabName + " has no PhotonView.");
			foreach (PhotonView view in views) view.SetInstantiated(LocalPlayer.actorNumber);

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
	}
}
