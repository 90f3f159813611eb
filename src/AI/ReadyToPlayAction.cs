/*
 * Tells all clients the AI is done with the current phase, at once when delay is zero or after
 * delay seconds on the player's coroutine.
 */
using UnityEngine;
using System.Collections;

namespace AI {
  [CreateAssetMenu(fileName = "Ready to Play", menuName = "AI/Actions/Ready to Play")]
  public class ReadyToPlayAction : AIAction {
    public float delay;
    public override void Execute() {
      // Only an exact zero skips the coroutine.
      if(delay == 0)
        Finish();
      else {
        player.StartCoroutine(WaitAndFinish());
      }
    }

    void Finish() {
      Debug.Log("AI indicating that it's finished (done) in " + gameState.currentPhase.name + " phase " + Time.time);
      player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "done");
    }
    IEnumerator WaitAndFinish() {
      yield return new WaitForSeconds(delay);
      Finish();
    }

  }
}
