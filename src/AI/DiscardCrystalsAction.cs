/*
 * Discards the AI's whole hand for crystals one card at a time in the current crystals phase, then
 * tells all clients it is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AI {
  [CreateAssetMenu(fileName = "Discard for Crystals", menuName = "AI/Actions/Discard for Crystals")]
  public class DiscardCrystalsAction : AIAction {
    const float discardDelay = .1f;

    public override void Execute() {
      player.StartCoroutine(DiscardCardsGradually());
    }

    IEnumerator DiscardCardsGradually() {
      var crystalsPhase = gameState.currentPhase as GainCrystalsPhase;

      // With an empty hand the loop never runs, so done is sent at once.
      if(player.hand.cards.Count == 0)
        Finish();

      // From behind because some of them might be leaving the list
      for(var i = player.hand.cards.Count - 1; i > -1; i--) {
        // Index 0 is discarded last, so Finish hangs off that card's onFinishedMoving to report
        // done once it settles.
        if(i == 0)
          player.hand.cards[i].onFinishedMoving += Finish;

        crystalsPhase.DiscardCardForCrystal(player, player.hand.cards[i]);
        yield return new WaitForSeconds(discardDelay);
      }
    }

    void Finish() {
      player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "done");
    }
  } // DiscardCrystalsAction
}
