// Stand-in for Photon Realtime's client types: state, rooms, players, room options and callback interfaces.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
	public enum ClientState { PeerCreated, ConnectingToGameServer, ConnectedToMasterServer, JoinedLobby, Joined }

	public class AppSettings
	{
		public string AppVersion = "1.0";
	}

	public class Player
	{
		internal int actorNumber;

		public string NickName { get; set; } = "";
		public Hashtable CustomProperties { get; } = new Hashtable();
		public bool IsMasterClient { get { return PhotonNetwork.CurrentRoom != null && PhotonNetwork.CurrentRoom.masterClient == this; } }

		public bool SetCustomProperties(Hashtable propertiesToSet)
		{
			RoomInfo.Merge(CustomProperties, propertiesToSet);
			return true;
		}
	}

	// What the lobby lists: a snapshot holding only the room's lobby properties.
	public class RoomInfo
	{
		protected int playerCount;

		public string Name { get; }
		public int MaxPlayers { get; }
		public Hashtable CustomProperties { get; }
		public virtual int PlayerCount { get { return playerCount; } }

		internal RoomInfo(string name, int maxPlayers, int players, Hashtable properties)
		{
			Name = name;
			MaxPlayers = maxPlayers;
			playerCount = players;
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
		internal bool isOpen = true, isVisible = true;
		internal string[] lobbyKeys; // null: every property is listed
		internal int nextActor = 1;

		internal Room(string name, int maxPlayers, Hashtable properties, string[] lobbyKeys) : base(name, maxPlayers, 0, properties ?? new Hashtable())
		{
			this.lobbyKeys = lobbyKeys;
		}

		public override int PlayerCount { get { return players.Count; } }

		public bool SetCustomProperties(Hashtable propertiesToSet)
		{
			Merge(CustomProperties, propertiesToSet);
			return true;
		}

		internal void Add(Player player)
		{
			player.actorNumber = nextActor++;
			players.Add(player);
			if (masterClient == null) masterClient = player;
		}

		internal RoomInfo LobbyInfo()
		{
			Hashtable listed = new Hashtable();
			foreach (KeyValuePair<object, object> pair in CustomProperties)
				if (lobbyKeys == null || System.Array.IndexOf(lobbyKeys, pair.Key as string) >= 0)
					listed[pair.Key] = pair.Value;
			return new RoomInfo(Name, MaxPlayers, PlayerCount, listed);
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
