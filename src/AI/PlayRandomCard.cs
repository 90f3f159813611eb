using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play Random Card", menuName = "AI/Actions/Play Random Card")]
  public class PlayRandomCard : PlayAction {
    protected override void Play() {
      Debug.Log("AI playing random order");
      player.hand.cards[Random.Range(0, player.hand.cards.Count)].photonView.RPC("Play", Photon.Pun.RpcTarget.All);
    }
  } // PlayRandomCard
} // AI
