/*
 * Decides whether the AI bounces one card from its opponent's deck during combat: the attacker
 * looks at the defender's defense deck and the defender at the attacker's attack deck. Cards are
 * ranked by threat and tried in turn with a per-card chance, and ActOnOrder acts on the winner,
 * which ReturnAction overrides. A failed first roll, an empty deck or every per-card roll failing
 * ends in the ContinueQueue RPC instead.
 */
using Photon.Pun;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace AI {


  [CreateAssetMenu(fileName = "Discard One Random Card Effect", menuName = "AI/Actions/Discard One Random Card Effect")]
  public class DiscardOneAction : AIAction {
    public float chanceToDiscard;
    public float chanceToDiscardParticularCard;

    public override void Execute() {
      var roll = Random.value;

      Debug.Log("AI considering whether to return a card with a roll of " + roll + " and a threshold of " + chanceToDiscard);

      if(roll < chanceToDiscard) {
        DeckDisplay deck = null;
        if(player == gameState.attacker) {
          deck = gameState.defender.defenseDeck;
        }
        else if(player == gameState.defender) {
          deck = gameState.attacker.attackDeck;
        }

        Debug.Log("AI choosing to return a card from deck " + deck.name + " owned by " + deck.owner.name);

        if(deck.cards.Count == 0) {
          Pass();
          return;
        }

        // Objective: Bounce the card with the highest threat
        var cardThreatValues = new List<ThreatPerOrder>();
        for(var i = 0; i < deck.cards.Count; i++) {
          var order = deck.cards[i] as OrderDisplay;
          var threat = GetThreat(order);
          cardThreatValues.Add(new ThreatPerOrder() {
            threateningOrder = order,
            threatAmount = threat
          });
        }

        // Highest first
        var sortedThreats = cardThreatValues.OrderByDescending(threat => threat.threatAmount).ToList();

        for(var i = 0; i < sortedThreats.Count; i++) {
          // One roll per card from the highest threat down; if every roll fails the loop ends and
          // the AI passes.
          if(Random.value < chanceToDiscardParticularCard) {
            ActOnOrder(sortedThreats[i].threateningOrder);
            return;
          }
        }
      }

      Pass();
    } // Execute

    /// <summary>
    /// Casts the current phase to DiscardEffectPhase to discard there.
    /// </summary>
    protected virtual void ActOnOrder(OrderDisplay order) {
      (gameState.currentPhase as DiscardEffectPhase).DiscardCard(order);
    }

    void Pass() {
      gameState.photonView.RPC("ContinueQueue", RpcTarget.All);
    }

    /// <summary>
    /// A flat 0.5 for every card leaves the stable sort in deck order.
    /// </summary>
    protected virtual float GetThreat(OrderDisplay order) {
      return .5f;
    }

    class ThreatPerOrder {
      public float threatAmount;
      public OrderDisplay threateningOrder;
    }
  } // DiscardOneAction
} // AI
