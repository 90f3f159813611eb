using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

/// <summary>
/// Lobby browser: keeps a cache of Photon rooms, rebuilds the list of joinable rooms on every
/// update, and hosts or joins rooms. Photon sends only changed rooms, so the cache merges each
/// update before the whole UI list is destroyed and rebuilt from it. Hosting publishes the name,
/// password flag, player counts and game type as lobby-visible properties, and those same keys
/// drive the filtering here. It registers for Photon callbacks while enabled and unregisters when
/// disabled.
/// </summary>
public class LobbyList : MonoBehaviour, ILobbyCallbacks, IMatchmakingCallbacks
{
	public RectTransform rectTransform;
	public LobbyListItem lobbyItemPrefab;
	private List<LobbyListItem> _lobbyItems = new List<LobbyListItem>();
	private Dictionary<string, RoomInfo> _cachedRooms = new Dictionary<string, RoomInfo>();

	public TextMeshProUGUI playerCount;
	public TextMeshProUGUI gameCount;
	public TextMeshProUGUI inProgressCount;

	public TMP_InputField publicGameNameInput;
	public TMP_InputField passwordInput;
	public TMP_Dropdown gameTypeDropdown;

	private Coroutine _listRoutine;

	public AudioSource ping;

	/// <summary>
	/// Highest count of listed rooms seen so far; it only increases, so the ping sounds only when a
	/// new maximum is reached.
	/// </summary>
	private int _runningGameTotal = 0;

	/// <summary>
	/// Blocks repeated HostGame calls until room creation fails.
	/// </summary>
	private bool _loading = false;

	private bool _spectating = false;
	public string levelToLoad;

	/// <summary>
	/// Keyed by the game type integer stored in the "gType" room property.
	/// </summary>
	Dictionary<int, string> gameTypeNames = new Dictionary<int, string>()
	{
		[(int)GameTypeEnum.RaceForTheThrone] = "Race for the Throne",
		[(int)GameTypeEnum.TotalWar] = "Total War"
	};

	private void OnEnable()
	{
		print("Lobby adding callback target to networking interfaces in Photon");
		PhotonNetwork.AddCallbackTarget(this);
	}

	public void OnRoomListUpdate(List<RoomInfo> games)
	{
		print("Listing rooms in lobby ");

		// Clear cache of Lobbies.
		foreach (LobbyListItem item in _lobbyItems)
		{
			Destroy(item.gameObject);
		}

		_lobbyItems = new List<LobbyListItem>();

		// Photon lists only the rooms that changed since the last update.
		foreach (RoomInfo game in games)
		{
			// Rooms flagged as removed are dropped from the cache; others are added or overwrite
			// the earlier entry of the same name.
			if (game.RemovedFromList) _cachedRooms.Remove(game.Name);
			else _cachedRooms[game.Name] = game;
		}

		int foundLobbies = 0;
		int inProgressTotal = 0;

		foreach (RoomInfo game in _cachedRooms.Values)
		{
			int maxParticipants = 2;
			int.TryParse((string) game.CustomProperties["maxP"], out maxParticipants);

			int curParticipants = 0;
			int.TryParse((string) game.CustomProperties["curP"], out curParticipants);

			// Rooms without an integer "gType" fall back to type 0.
			int gameType = game.CustomProperties["gType"] is int gType ? gType : 0;

			// When not spectating with maxP 2, only rooms with exactly one player pass (0 < 1 <
			// 2); when spectating, rooms with 2 to 9 players pass.
			int maxParticipantsFilter = _spectating ? 10 : maxParticipants;
			int minParticipantsFilter = (_spectating) ? 1 : 0;

			// Rooms with a password, or marked disconnected, are never listed, whatever the
			// counts.
			if (String.IsNullOrEmpty((string) game.CustomProperties["hasPwd"]) && curParticipants < maxParticipantsFilter &&
			    curParticipants > minParticipantsFilter &&
			    (string) game.CustomProperties["disconnected"] == null) // Do not show disconnected lobbies
			{
				// If they're spectating do not show the games that are forbidding.
				if (_spectating && (string) game.CustomProperties["forbidS"] != null)
					continue;

				LobbyListItem newRoom = Instantiate(lobbyItemPrefab);
				newRoom.rectTransform.SetParent(rectTransform, false);
				newRoom.uniqueName = game.Name;
				newRoom.roomLabel.text = (string) game.CustomProperties["name"];
				newRoom.callbackOnClicked = GameInListClicked;

				string participantCount = "[" + curParticipants + "/" + maxParticipants + "]";

				newRoom.participantsLabel.text = participantCount;
				newRoom.gameTypeLabel.text = gameTypeNames[gameType];
				
				_lobbyItems.Add(newRoom);
				foundLobbies++;
			}

			// Check if online game is in progress.
			if (curParticipants == maxParticipants) inProgressTotal++;

			// This check runs inside the room loop, so the ping can sound as soon as the running
			// count passes the previous maximum.
			if (foundLobbies > _runningGameTotal)
			{
				if (ping) ping.Play();
				_runningGameTotal = foundLobbies;
			}
		}

		if (inProgressCount) inProgressCount.text = inProgressTotal.ToString();

		// Counts every cached room, including ones the filter hid from the list.
		if (gameCount) gameCount.text = _cachedRooms.Count.ToString();

		if (playerCount) playerCount.text = PhotonNetwork.CountOfPlayersInRooms.ToString();
	} 

	public void OnLobbyStatisticsUpdate(List<TypedLobbyInfo> lobbyInfo)
	{
	}

	public void OnJoinedLobby()
	{
		print("Joined lobby");
	}

	public void OnLeftLobby()
	{
	}

	public void HostGame()
	{
		print("trying to host game");

		// Hosting needs a non-blank room name typed in; the check runs before _loading is set so
		// an empty name does not block later tries.
		if (publicGameNameInput.text == "") return;

		if (_loading) return;
		_loading = true;

		print("Creating room");

		// Only these keys are visible in lobby listings; "pwd" is left out so the password itself
		// is not sent with the room list, only the "hasPwd" flag.
		string[] filterProps = new string[] {"name", "hasPwd", "maxP", "curP", "forbidS", "disconnected", "gType"};

		ExitGames.Client.Photon.Hashtable customProps =
			new ExitGames.Client.Photon.Hashtable();

		customProps.Add("name", publicGameNameInput.text.Trim()); // Public lobby name.
		customProps.Add("pwd", passwordInput.text.Trim());
		// An empty string marks "no password", which is what the lobby filter tests with
		// IsNullOrEmpty.
		customProps.Add("hasPwd", passwordInput.text.Trim() == "" ? "" : "yes");
		customProps.Add("maxP", PlayerPrefs.GetInt("maxParticipants", 2).ToString());
		customProps.Add("curP", "0");
		customProps.Add("gType", gameTypeDropdown.value);

		// The Photon room name is the host's nickname, while the displayed name lives in the
		// "name" property.
		PhotonNetwork.CreateRoom(PhotonNetwork.NickName,
			new RoomOptions {IsVisible = true, IsOpen = true, MaxPlayers = 99, CustomRoomProperties = customProps, CustomRoomPropertiesForLobby = filterProps});
		print("Created room");
	}

	private void GameInListClicked(LobbyListItem item)
	{
		JoinGame(item);
	}

	public void JoinGame(LobbyListItem item)
	{
		PhotonNetwork.JoinRoom(item.uniqueName);
	}

	#region Room Callbacks

	/// <summary>
	/// Fires only for the client that created the room, which then loads the game level.
	/// </summary>
	public void OnCreatedRoom()
	{
		print("Loading level!");
		PhotonNetwork.LoadLevel(levelToLoad);
	}

	public void OnJoinedRoom()
	{
	}

	public void OnLeftRoom()
	{
	}

	public void OnJoinRandomFailed(short returnCode, string message)
	{
	}

	public void OnJoinRoomFailed(short returnCode, string message)
	{
		print("Failed to join room!");
	}

	public void OnCreateRoomFailed(short returnCode, string message)
	{
		// Clears the guard so the player can try hosting again.
		_loading = false;
		print("Failed to create room!");
	}

	#endregion Room Callbacks

	#region Friend callback

	public void OnFriendListUpdate(List<FriendInfo> friends)
	{
	}

	#endregion

	private void OnDisable()
	{
		PhotonNetwork.RemoveCallbackTarget(this);
	}
}
