/*
 * When played on the master client, moves the game into the configured discard-for-draw phase and
 * leaves the turn with the current turn owner. If the player's discarding is locked, it instead
 * tells every client to continue the queue.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Discard For Draw", menuName = "Data/Effects/Discard For Draw")]
public class DiscardForDrawEffect : OrderEffect
{
    public Phase discardForDrawPhase;

    public override void OnPlayed()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            if (player.lockedDiscard)
            {
                GameState.photonView.RPC("ContinueQueue", RpcTarget.All);
                return;
            }

            Scene.data.gameState.SwitchPhase(discardForDrawPhase, Scene.data.gameState.turnOwner);
            Scene.data.gameState.SwitchTurn(Scene.data.gameState.turnOwner);
        }
    }
}
