/*
 * Picks at most one low-valued hand card and asks the card effects object on all clients to
 * discard the chosen cards to draw; an empty array is sent when nothing is picked.
 */
using Photon.Pun;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Discard for Draw Randomly", menuName = "AI/Actions/Discard for Draw Randomly")]
  public class DiscardForDrawRandomly : AIAction {
    public float valueThreshold;
    public float chanceToDiscardUndervaluedCard;

    public override void Execute() {
      var chosenOrders = new List<int>();

      // Get list of orders with low value
      var undervaluedCardCandidates = new List<ValuePerOrder>();

      for(var i = 0; i < player.hand.cards.Count; i++) {
        var order = player.hand.cards[i] as OrderDisplay;
        var val = GetValueOfCard(order);

        if(val < valueThreshold) {
          undervaluedCardCandidates.Add(new ValuePerOrder() {
            undervaluedOrder = order,
            val = val
          });
        }
      }

      // Ascending by value, so the lowest-valued card gets the first roll.
      var orderedUndervaluedCards = undervaluedCardCandidates.OrderBy(pair => pair.val).ToList();

      // Sort and starting reading from most undervalued
      for(var i = 0; i < orderedUndervaluedCards.Count; i++) {
        // Each candidate has its own roll: with chance 0.5 the first is taken half the time, the
        // second a quarter, and so on.
        if(Random.value < chanceToDiscardUndervaluedCard) {
          chosenOrders.Add(orderedUndervaluedCards[i].undervaluedOrder.photonView.ViewID);
          break;
        }
      }

      Scene.data.cardEffects.photonView.RPC("DiscardToDrawCards", RpcTarget.All, chosenOrders.ToArray());

    }

    /// <summary>
    /// Every card scores 0.5 here, so a valueThreshold above 0.5 makes the whole hand a candidate
    /// and any lower value makes none.
    /// </summary>
    protected virtual float GetValueOfCard(OrderDisplay order) {
      return .5f;
    }

    class ValuePerOrder {
      public float val;
      public OrderDisplay undervaluedOrder;
    }
  } // DiscardForDrawRandomly
} // AI
