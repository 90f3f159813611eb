// Stand-in for Photon Realtime's client types: state, rooms, players, room options and callback interfaces.
using System.Collections.Generic;
using System.Text.Json.Nodes;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
	public enum ClientState { PeerCreated, ConnectingToGameServer, ConnectedToMasterServer, Joined }

	public class AppSettings
	{
		public string AppVersion = "1.0";
	}

	public class Player
	{
		internal int actorNumber;

		public Hashtable CustomProperties { get; } = new Hashtable();

		public bool SetCustomProperties(Hashtable propertiesToSet)
		{
			RoomInfo.Merge(CustomProperties, propertiesToSet);
			if (this == PhotonNetwork.LocalPlayer)
				PhotonNetwork.Send(new JsonObject { ["op"] = "playerProperties", ["properties"] = ServerLink.Encode(propertiesToSet) });
			return true;
		}
	}

	public class RoomInfo
	{
		public string Name { get; }
		public int MaxPlayers { get; }
		public Hashtable CustomProperties { get; }
		public bool RemovedFromList { get; internal set; }

		internal RoomInfo(string name, int maxPlayers, Hashtable properties)
		{
			Name = name;
			MaxPlayers = maxPlayers;
			CustomProperties = properties;
		}

		// Photon's rule for property updates: a null value removes the key.
		internal static void Merge(Hashtable target, Hashtable changes)
		{
			if (changes == null) return;
			foreach (KeyValuePair<object, object> pair in changes) {
				if (pair.Value == null) target.Remove(pair.Key);
				else target[pair.Key] = pair.Value;
			}
		}
	}

	public class Room : RoomInfo
	{
		internal readonly List<Player> players = new List<Player>();
		internal Player masterClient;
		internal int nextActor = 1;

		internal Room(string name, int maxPlayers, Hashtable properties) : base(name, maxPlayers, properties)
		{
		}

		public bool SetCustomProperties(Hashtable propertiesToSet)
		{
			Merge(CustomProperties, propertiesToSet);
			if (this == PhotonNetwork.CurrentRoom)
				PhotonNetwork.Send(new JsonObject { ["op"] = "roomProperties", ["properties"] = ServerLink.Encode(propertiesToSet) });
			return true;
		}

		internal void Add(Player player)
		{
			player.actorNumber = nextActor++;
			players.Add(player);
			if (masterClient == null) masterClient = player;
		}
	}

	public class RoomOptions
	{
		public bool IsVisible = true;
		public bool IsOpen = true;
		public int MaxPlayers;
		public Hashtable CustomRoomProperties;
		public string[] CustomRoomPropertiesForLobby;
	}

	public class FriendInfo
	{
	}

	public class TypedLobbyInfo
	{
	}

	public interface ILobbyCallbacks
	{
		void OnJoinedLobby();
		void OnLeftLobby();
		void OnRoomListUpdate(List<RoomInfo> roomList);
		void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyStatistics);
	}

	public interface IMatchmakingCallbacks
	{
		void OnFriendListUpdate(List<FriendInfo> friendList);
		void OnCreatedRoom();
		void OnCreateRoomFailed(short returnCode, string message);
		void OnJoinedRoom();
		void OnJoinRoomFailed(short returnCode, string message);
		void OnJoinRandomFailed(short returnCode, string message);
		void OnLeftRoom();
	}
}
