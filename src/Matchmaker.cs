/*
 * Handles the private host and join buttons: each first runs ConnectToPhoton.Connect as a
 * coroutine and only creates or joins a room in the callback once the master server is reached.
 * Hosting with a typed name makes a hidden room joinable only by that name, while an empty name
 * uses the player's nickname and leaves the room visible. Joining uses the typed name, or a random
 * room if none is given. Photon's matchmaking results are reported through the shared loading
 * indicator, and the room creator loads the game level.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class Matchmaker : MonoBehaviour, IMatchmakingCallbacks
{
    #region String Constants

    private const string creatingGameMsg = "Creating game ...";
    private const string joiningGameMsg = "Joining game ...";

    #endregion

    #region Fields

    public TMP_InputField hostPrivateGameNameInput;
    public TMP_InputField joinPrivateGameNameInput;
    public IncrementSetting numHumanPlayers;
    public TMP_Dropdown hostGameTypeDropdown;
    
    public ConnectToPhoton network;

    public string levelToLoad;

    public RectTransform builderLocation;

    public Builder loadingPrefab;
    private Builder _loading;

    /// <summary>
    /// Lazily created under builderLocation the first time a message needs showing.
    /// </summary>
    private Builder loading
    {
        get
        {
            if (_loading == null)
            {
                _loading = Instantiate(loadingPrefab);
                _loading.transform.SetParent(builderLocation, false);
                _loading.transform.localPosition = Vector3.zero;
            }

            return _loading;
        }
    }

    #endregion

    #region MonoBehaviour CallBacks

    private void OnEnable()
    {
        PhotonNetwork.AddCallbackTarget(this);
    }

    public void HostButtonClicked()
    {
        // Runs after the connection succeeds, so Host is never called before the client reaches
        // the master server.
        System.Action callback = () =>
        {
            loading.label.text = creatingGameMsg;

            Host();
        };

        StartCoroutine(network.Connect(callback));
    }

    public void JoinButtonClicked()
    {
        System.Action callback = () =>
        {
            loading.label.text = joiningGameMsg;

            Join();
        };

        StartCoroutine(network.Connect(callback));
    }

    private void Host()
    {
        print("Creating room");
        RoomOptions options = new RoomOptions();
        // Only these two custom properties are exposed to lobby listings.
        options.CustomRoomPropertiesForLobby = new string[] {"name", "disconnected"};

        string roomName = hostPrivateGameNameInput.text.Trim();
        // A named room is made invisible, so it cannot be found in the lobby list and only joining
        // by its exact name reaches it.
        if (roomName != "")
            options.IsVisible = false;
        else
            roomName = PhotonNetwork.NickName;

        ExitGames.Client.Photon.Hashtable customProps = new ExitGames.Client.Photon.Hashtable();
        customProps.Add("gType", hostGameTypeDropdown.value);

        // MaxPlayers is a byte in Photon, so the setting value is cast down.
        options.MaxPlayers = (byte) numHumanPlayers.settingVal;
        options.CustomRoomProperties = customProps;

        PhotonNetwork.CreateRoom(roomName, options);
    }

    private void Join()
    {
        string roomName = joinPrivateGameNameInput.text.Trim();
        // An empty name falls back to joining any open random room.
        if (roomName != "")
            PhotonNetwork.JoinRoom(roomName);
        else
            PhotonNetwork.JoinRandomRoom();
    }

    #endregion

    #region Photon Callback Methods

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
        // A random-join failure is reported the same way as a named-join failure.
        OnJoinRoomFailed(returnCode, message);
    }

    public void OnJoinRoomFailed(short returnCode, string message)
    {
        loading.label.text = "Failed to join room: " + message;
        print("Failed to join room!");
    }

    public void OnCreateRoomFailed(short returnCode, string message)
    {
        loading.label.text = "Failed to create room: " + message;
        print("Failed to create room!");
    }

    #endregion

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
