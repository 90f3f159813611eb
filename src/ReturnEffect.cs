/*
 * On the master client, moves the game into the configured return phase and leaves the turn with
 * the current turn owner. This effect never continues the queue directly.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Return Card to Hand", menuName = "Data/Effects/Return Card to Hand")]
public class ReturnEffect : OrderEffect
{
    public Phase returnPhase;

    public override void OnPlayed()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            Debug.Log("Return effect switching phase to " + returnPhase.name + " for player " + Scene.data.gameState.turnOwner.name);
            Scene.data.gameState.SwitchPhase(returnPhase, Scene.data.gameState.turnOwner);
            Scene.data.gameState.SwitchTurn(Scene.data.gameState.turnOwner);
        }
    }
}
