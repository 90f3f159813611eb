/*
 * Plays the first unlocked hand card holding an upgrade whose effect name starts with the
 * configured effect's name, passing when none does.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play Card With Effect", menuName = "AI/Actions/Play Card With Effect")]
  public class PlayCardWithEffect : PlayAction {
    public OrderEffect effect;

    protected override void Play() {
      Debug.Log("AI playing card for effect during " + gameState.currentPhase.name + " " + Time.time);
      foreach(var cardRaw in player.hand.cards) {
        var card = cardRaw as OrderDisplay;
        foreach(var slot in card.slots) {
          // A prefix match, so effects whose names extend the configured name also count.
          if(!card.locked && slot.upgrade && slot.upgrade.effect && slot.upgrade.effect.name.StartsWith(effect.name)) {
            card.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
            return;
          }
        }
      }
      pass.Execute();
    }
  }
}
