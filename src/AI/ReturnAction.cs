/*
 * Variant of the threat-ranked discard that returns the chosen opponent card through the card
 * effects RPC, passing the card's and the AI's view IDs.
 */
using Photon.Pun;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Return", menuName = "AI/Actions/Return")]
  public class ReturnAction : DiscardOneAction {
    protected override void ActOnOrder(OrderDisplay order) {
      Debug.Log("AI attempting to return order " + order.name + " owned by " + order.owner.name);
      Scene.data.cardEffects.photonView.RPC("ReturnCard", RpcTarget.All, order.photonView.ViewID, player.photonView.ViewID);
    }
  }
}
