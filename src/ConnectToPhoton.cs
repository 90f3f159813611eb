/*
 * Connects the client to Photon once the module configuration has loaded, showing a lazily created
 * loading indicator while it waits. Connect is a coroutine that sets the local player's "name"
 * property from the onlineName preference, starts a connection if none has begun, then polls every
 * half second until the client reaches the master server before invoking the callback. The failure
 * callback sets a flag that the polling loop reacts to by connecting again.
 */
using System;
using System.Collections;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Random = UnityEngine.Random;

public class ConnectToPhoton : MonoBehaviour
{
    #region Fields

    public RectTransform builderLocation;

    public Builder loadingPrefab;
    private Builder _loading;

    private bool _connectionFailed = false;

    /// <summary>
    /// Created on first use under builderLocation, so the indicator only exists once something
    /// needs it.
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

    #region Public Methods

    public IEnumerator Connect(Action callback)
    {
        // Wait until Module Config is loaded.
        while (!ModuleConfiguration.details.loaded) yield return null;
        
        print("Loaded module config " + Time.time);

        PhotonNetwork.AutomaticallySyncScene = true;

        ExitGames.Client.Photon.Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("name", PlayerPrefs.GetString("onlineName", "Unknown"));
        PhotonNetwork.LocalPlayer.SetCustomProperties(props);

        loading.animator.SetBool("Toggle", true);

        // Only a freshly created peer is told to connect, which avoids restarting a connection
        // already in progress.
        if (PhotonNetwork.NetworkClientState == ClientState.PeerCreated)
            PhotonNetwork.ConnectUsingSettings();

        while (PhotonNetwork.NetworkClientState != ClientState.ConnectedToMasterServer)
        {
            if (PhotonNetwork.NetworkClientState == ClientState.ConnectingToGameServer)
                loading.label.text = "Connecting ...";

            // Once a failure has been reported, each later poll calls ConnectUsingSettings again
            // and shows the reconnecting text.
            if (_connectionFailed)
            {
                PhotonNetwork.ConnectUsingSettings();
                loading.label.text = "Connection failed.  Reconnecting ...";
            }

            yield return new WaitForSeconds(0.5f);
        }

        print("Connected to Photon with version " + PhotonNetwork.PhotonServerSettings.AppSettings.AppVersion);

        loading.animator.SetBool("Toggle", false);

        callback?.Invoke();
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    #endregion

    #region Photon Callback Methods

    public void OnDisconnectedFromPhoton()
    {
        Debug.LogError("Disconnected from Photon.");
    }

    public void OnFailedToConnectToPhoton(object parameters)
    {
        _connectionFailed = true;
        Debug.LogError("Failed to connect to Photon. Status code: " + parameters);
    }

    #endregion
}
