/*
 * Pause menu that plays a dismiss animation. When FinishedDismissing runs, it restarts the match,
 * exits the game or destroys itself, depending on the choice recorded beforehand.
 */
using UnityEngine;
using Photon.Pun;

public class MenuUI : MonoBehaviour
{
    public Animator animator;
    public GameObject restartUI;

    /// <summary>
    /// Set by RestartGame or ReturnToMenu before Dismiss; a plain Dismiss leaves the enum's default
    /// value.
    /// </summary>
    private EndGameUI.ExitGameState _exitGameState;

    void Start()
    {
        // Only the master client sees the restart controls, which lead to the
        // PhotonNetwork.LoadLevel call below.
        restartUI.SetActive(PhotonNetwork.IsMasterClient);
    }


    public void Dismiss()
    {
        animator.SetTrigger("dismiss");
    }
    
    public void FinishedDismissing()
    {
        if (_exitGameState == EndGameUI.ExitGameState.RestartGame)
        {
            PhotonNetwork.LoadLevel("Restart Scene");
        }
        else if (_exitGameState == EndGameUI.ExitGameState.ReturnToMenu)
        {
            Scene.ExitGame();            
        }
        else if(_exitGameState == EndGameUI.ExitGameState.EndUI)
            Destroy(gameObject);
    }

    public void RestartGame()
    {
        _exitGameState = EndGameUI.ExitGameState.RestartGame;
        Dismiss();
    }

    public void ReturnToMenu()
    {
        _exitGameState = EndGameUI.ExitGameState.ReturnToMenu;
        Dismiss();
    }
}
