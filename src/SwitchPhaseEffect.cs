/*
 * On the master client, switches to the configured phase and then gives the turn to the chosen
 * player. Self keeps the current turn owner, Opponent passes the turn to the next combatant, and
 * WholeTurnOwner returns it to the whole-turn owner.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Switch to Phase", menuName = "Data/Effects/Switch to Phase")]
public class SwitchPhaseEffect : OrderEffect
{
    public enum NewTurnOwner { Self, Opponent, WholeTurnOwner }

    public Phase phase;
    public NewTurnOwner newTurnOwner;

    public override void OnPlayed()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            Scene.data.gameState.SwitchPhase(phase, Scene.data.gameState.turnOwner);
            // Before the turn switch, an RPC tells a discard-effect phase on every client which
            // order was played.
            if (phase is DiscardEffectPhase) Scene.data.cardEffects.photonView.RPC("SetOrderToDiscard", RpcTarget.All, owner.photonView.ViewID);
            
            Player turnOwner = GameState.turnOwner;

            switch(newTurnOwner)
            {
                case NewTurnOwner.Opponent:
                    turnOwner = Scene.data.GetNextCombatant(turnOwner);
                    break;
                case NewTurnOwner.WholeTurnOwner:
                    turnOwner = GameState.wholeTurnOwner;
                    break;
            }

            Scene.data.gameState.SwitchTurn(turnOwner);
        }
    }
}
