/*
 * Plays a uniformly random unlocked hand card, passing when every card is locked.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play Random Card", menuName = "AI/Actions/Play Random Card")]
  public class PlayRandomCard : PlayAction {
    protected override void Play() {
      Debug.Log("AI playing random order");
      // Reads each hand card as an OrderDisplay to check its lock.
      var unlocked = player.hand.cards.FindAll(c => !(c as OrderDisplay).locked);
      if(unlocked.Count > 0)
        unlocked[Random.Range(0, unlocked.Count)].photonView.RPC("Play", Photon.Pun.RpcTarget.All);
      else
        pass.Execute();
    }
  } // PlayRandomCard
} // AI
