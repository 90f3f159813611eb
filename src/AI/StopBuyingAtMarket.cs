/*
 * Ends the AI's market turn: with its elevator down it regenerates the market and raises the
 * airship on all clients, deferring the phase advance until the elevator stops; otherwise it
 * advances at once.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Stop Buying at Market", menuName = "AI/Actions/Stop Buying at Market")]
  public class StopBuyingAtMarket : AIAction {
    public override void Execute() {
      Debug.Log("AI is now finished buying at the market and will lift off " + Time.time);

      if(player.airship.marketElevator.descended) {
        Debug.Log("AI rising from market " + Time.time);
        Scene.data.market.photonView.RPC("Regenerate", Photon.Pun.RpcTarget.All);
        player.photonView.RPC("RaiseFromMarket", Photon.Pun.RpcTarget.All);
        // Assignment replaces any earlier handler, such as the buy callback set when lowering to
        // the market.
        player.airship.marketElevator.onFinishedMoving = AdvancePhase;
        Debug.Log("AI set finished moving event " + Time.time);
      }
      else
        AdvancePhase();
    }
    void AdvancePhase() {
      Debug.Log("AI finished buying items at the market and is now trying to advance the phase " + Time.time);
      (gameState.currentPhase as BuyReplaceOrdersPhase).AdvancePhase(player);
    }
  } // StopBuyingAtMarket
} // AI
