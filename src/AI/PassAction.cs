/*
 * Passes for the AI only in a PlayOrdersPhase, broadcasting pass and letting the phase advance the
 * turn; in any other phase it just logs.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Pass", menuName = "AI/Actions/Pass")]
  public class PassAction : AIAction {
    public override void Execute() {
      Debug.Log("AI passing in phase " + gameState.currentPhase.name + " " + Time.time);
      // Normal logic presses the pass button
      var phase = gameState.currentPhase as PlayOrdersPhase;
      if(phase) {
        player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "pass");
        phase.AdvanceTurnAsNecessary(player);
      }

    } // Execute
  } // PassAction
} // AI
