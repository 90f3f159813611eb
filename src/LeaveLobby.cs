/*
 * Disconnects from Photon and loads the menu scene (build index Persistent.menuScene) either on a
 * Leave call or when Escape is pressed.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LeaveLobby : MonoBehaviour
{
    #region Public Methods

    public void Leave()
    {
        PhotonNetwork.Disconnect();
        SceneManager.LoadScene(Persistent.menuScene);
    }

    #endregion

    #region MonoBehaviour CallBacks

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Leave();
    }

    #endregion
}
