/*
 * Polls once a second until the AI's hand holds DrawPhase.handStartingSize cards, then sends done
 * to all clients.
 */
using System.Collections;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Finished Drawing", menuName = "AI/Actions/Finished Drawing")]
  public class FinishedDrawingAction : AIAction {

    public override void Execute() {
      player.StartCoroutine(WaitForAllCardsDrawn());
    }

    IEnumerator WaitForAllCardsDrawn() {
      // A hand already at that size sends done without waiting.
      while(player.hand.cards.Count < DrawPhase.handStartingSize) {
        yield return new WaitForSeconds(1f);
      }

      player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "done");
    }
  } // FinishedDrawingAction
} // AI
