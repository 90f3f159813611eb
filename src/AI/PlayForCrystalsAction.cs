/*
 * Plays the hand card with the most crystal bonuses, or passes when no unlocked card has one.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play For Crystals Action", menuName = "AI/Actions/Play For Crystals Action")]
  public class PlayForCrystalsAction : PlayAction {
    protected override void Play() {
      var card = CardWithMostOfBonus(Scene.data.bonusList.crystalsBonus);
      if(card != null)
        card.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
      else
        pass.Execute();
    }
  }
}
