/*
 * Base for AI actions that play a card from hand: Execute waits a random delay on the player's
 * coroutine runner, then calls the overridden Play, or its own PassAction copy when the hand is
 * empty. CardWithMostOfBonus is the shared card picker.
 */
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AI {
  public abstract class PlayAction : AIAction {
    public float delayMin = 1f;
    public float delayMax = 6f;

    public PassAction pass;

    public override void InitializeInstance(AIPlayer initializer, Decision decision) {
      base.InitializeInstance(initializer, decision);
      // Each instance gets its own copy of the pass asset, initialized for this player and
      // decision.
      pass = Instantiate(pass);
      pass.InitializeInstance(initializer, decision);
    }

    public override void Execute() {
      Debug.Log("AI attempting to play card during phase " + gameState.currentPhase.name + " " + Time.time);
      player.StartCoroutine(WaitAndPlay());
    }

    IEnumerator WaitAndPlay() {
      // Float range, so the wait is 1 to 6 seconds with the defaults.
      yield return new WaitForSeconds(Random.Range(delayMin, delayMax));

      if(player.hand.cards.Count > 0)
        Play();
      else
        pass.Execute();
    }

    protected virtual void Play() {

    }

    protected OrderDisplay CardWithMostOfBonus(Bonus bonusToCompare) {
      var currAcc = 0;
      OrderDisplay chosenCard = null;
      // Get AI bonuses from hand
      foreach(var card in player.hand.cards) {
        var order = card as OrderDisplay;
        if(!order.locked) {
          var cardAcc = 0;
          foreach(var slot in order.slots) {
            if(slot.upgrade == null)
              continue;

            foreach(var bonus in slot.upgrade.bonuses) {
              if(bonus.name == bonusToCompare.name)
                cardAcc++;
            }
          }

          // Strictly greater, so ties keep the earlier card and a hand with no matching bonus
          // yields null; two accuracy bonuses beat one.
          if(cardAcc > currAcc) {
            currAcc = cardAcc;
            chosenCard = order;
          }
        }
      }

      return chosenCard;
    }

  } // PlayAction
} // AI
