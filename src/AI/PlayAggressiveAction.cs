/*
 * Attacking play for the AI: it compares the defender's agility with its own accuracy, plays the
 * hand card with most accuracy when behind and the one with most firepower otherwise, passing when
 * no card fits.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play Aggressive Action", menuName = "AI/Actions/Play Aggressive Action")]
  public class PlayAggressiveAction : PlayAction {
    Player defender {
      get {
        return Scene.data.gameState.defender;
      }
    }

    protected override void Play() {
      Debug.Log("Aggressive AI looking for card with highest accuracy");
      // Counts come from the defender's full defense bonuses and the AI's full attack bonuses.
      var defAgility = defender.GetBonusCount(Scene.data.bonusList.agilityBonus, defender.allDefenseBonuses);
      var cardAcc = player.GetBonusCount(Scene.data.bonusList.accuracyBonus, player.allAttackBonuses);
      var defShield = defender.GetBonusCount(Scene.data.bonusList.shieldBonus, defender.allDefenseBonuses);
      var cardFirepower = player.GetBonusCount(Scene.data.bonusList.firepowerBonus, player.allAttackBonuses);

      // If defender has higher agility, we need to try to raise accuracy
      if(defAgility > cardAcc) {
        Debug.Log("Aggressive AI sees that enemy has more agility (" + defAgility + ") than it has accuracy (" + cardAcc + ")");
        // Only reached when agility strictly exceeds accuracy; at 3 against 3 the AI goes for
        // firepower.
        var playCard = CardWithMostOfBonus(Scene.data.bonusList.accuracyBonus);
        // Null means no unlocked hand card carries an accuracy bonus.
        if(playCard != null) {
          Debug.Log("Aggressive AI playing card " + playCard.name);
          // Play is broadcast on the card's own view so every client plays it.
          playCard.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
        }
        else {
          Debug.Log("Aggressive AI couldn't find card with highest accuracy");
          pass.Execute();
        }
      }
      else {
        var playCard = CardWithMostOfBonus(Scene.data.bonusList.firepowerBonus);
        if(playCard != null) {
          Debug.Log("Aggressive AI playing card " + playCard.name);
          playCard.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
        }
        else {
          Debug.Log("Aggressive AI couldn't find card with highest firepower");
          pass.Execute();
        }
      }
    }
  } // PlayAggressiveAction
} // AI
