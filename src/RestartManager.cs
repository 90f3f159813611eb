/*
 * On scene start, leaves the room in offline mode and unloads and destroys the persistent data
 * object. Then only the master client loads levelToLoad.
 */
using UnityEngine;
using Photon.Pun;

public class RestartManager : MonoBehaviourPun
{
    public string levelToLoad;

    void Start()
    {
        if(PhotonNetwork.OfflineMode)
            PhotonNetwork.LeaveRoom();
        
        Persistent.data.content.Unload(true);
        Destroy(Persistent.data.gameObject);

        if (PhotonNetwork.IsMasterClient)
            PhotonNetwork.LoadLevel(levelToLoad);
    }
}
