/*
 * Defensive play for the AI against the current attacker. If the attacker's accuracy is at least
 * its agility, it first tries an agility card when the hand holds enough agility to cover the gap,
 * then a shield card when the attacker's firepower is at least its shields. It passes when neither
 * applies or no card fits.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play Defense Action", menuName = "AI/Actions/Play Defense Action")]
  public class PlayDefensiveAction : PlayAction {
    Player attacker {
      get {
        return Scene.data.gameState.attacker;
      }
    }

    protected override void Play() {
      Debug.Log("Defensive AI seeking defensive action");

      var enemyAccuracy = attacker.GetBonusCount(Scene.data.bonusList.accuracyBonus, attacker.allAttackBonuses);
      var oppAgility = player.GetBonusCount(Scene.data.bonusList.agilityBonus, player.allDefenseBonuses);

      var enemyFirepower = attacker.GetBonusCount(Scene.data.bonusList.firepowerBonus, attacker.allAttackBonuses);
      var oppShields = player.GetBonusCount(Scene.data.bonusList.shieldBonus, player.allDefenseBonuses);

      var amtOppAgility = Analyze.AmountOfBonusesInHand(player, Scene.data.bonusList.agilityBonus);

      // Accuracy 4 against agility 2 gives a gap of 2; a gap of zero still counts as behind.
      var agilityDiff = enemyAccuracy - oppAgility;

      if(agilityDiff >= 0) {
        Debug.Log("Defensive AI sees that enemy has as much or more accuracy (" + enemyAccuracy + ") than it has agility (" + oppAgility + ")");
        // Chases agility only when the hand's agility total covers the gap; the card played is
        // just the one with most agility.
        if(amtOppAgility >= agilityDiff) {
          // Try to up our agility
          var agilityCard = CardWithMostOfBonus(Scene.data.bonusList.agilityBonus);
          if(agilityCard != null) {
            Debug.Log("Defensive AI playing card for agility: " + agilityCard.name);
            agilityCard.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
            return;
          }
        }

        var amtOppShields = Analyze.AmountOfBonusesInHand(player, Scene.data.bonusList.shieldBonus);
        var shieldDiff = enemyFirepower - oppShields;
        // Shields are weighed only inside the accuracy test, so firepower alone never prompts a
        // defense.
        if(shieldDiff >= 0) {
          Debug.Log("Defensive AI sees that enemy has as much or more firepower (" + enemyFirepower + ") than it has shields (" + oppShields + ")");
          var shieldCard = CardWithMostOfBonus(Scene.data.bonusList.shieldBonus);
          if(shieldCard != null) {
            Debug.Log("Defensive AI playing card for shields: " + shieldCard.name);
            shieldCard.photonView.RPC("Play", Photon.Pun.RpcTarget.All);
            return;
          }
          else {
            Debug.Log("Defensive AI couldn't find card with highest shields");
          }
        }
      }

      Debug.Log("Defensive AI deciding that it won't defend against its enemy");
      pass.Execute();
    }
  } // PlayDefensiveAction
} // AI
