/*
 * Scores every other player and reports the top scorer to the enemy-selection phase. Each score is
 * a weighted sum of whether the enemy was already attacked this turn, its hand size, the AI's
 * accuracy minus the enemy's agility and the AI's firepower minus the enemy's shields, with
 * bonuses read from the attack or defense list joined with the speed list.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

namespace AI {
  [CreateAssetMenu(fileName = "Smart Select Target", menuName = "AI/Actions/Smart Select Target")]
  public class SmartSelectTarget : AIAction {
    public float targetHullDeltaWeight;
    public float targetAlreadyAttackedWeight;
    public float targetNumCardsInHandWeight;
    public float targetAgVsAccWeight;
    public float targetDfVsFirepowerWeight;

    public override void Execute() {
      var phase = gameState.currentPhase as SelectEnemyPhase;

      var enemies = new List<Player>(Scene.data.players);
      enemies.Remove(player);

      var playerAccuracy = player.GetBonusCount(Scene.data.bonusList.accuracyBonus, player.attackBonuses.Concat(player.speedBonuses));
      var playerFirepower = player.GetBonusCount(Scene.data.bonusList.firepowerBonus, player.attackBonuses.Concat(player.speedBonuses));

      // Entries start at zero, so the additions below build each score from scratch.
      var enemyPriority = new float[enemies.Count];

      for(var i = 0; i < enemies.Count; i++) {
        var enemy = enemies[i];

        enemyPriority[i] += (enemy.beenAttackedThisTurn ? targetAlreadyAttackedWeight : 0);
        enemyPriority[i] += enemy.hand.cards.Count * targetNumCardsInHandWeight;

        var enemyAgility = enemy.GetBonusCount(Scene.data.bonusList.agilityBonus, enemy.defenseBonuses.Concat(enemy.speedBonuses));
        var enemyShield = enemy.GetBonusCount(Scene.data.bonusList.shieldBonus, enemy.defenseBonuses.Concat(enemy.speedBonuses));

        // Accuracy 3 against agility 1 with weight 0.5 adds 1 to the score.
        enemyPriority[i] += ((playerAccuracy - enemyAgility) * targetAgVsAccWeight);
        enemyPriority[i] += ((playerFirepower - enemyShield) * targetDfVsFirepowerWeight);
      }

      // Starting far below any usual score lets the first enemy win; the strict test keeps the
      // earlier enemy on a tie.
      var highestVal = -9999f;
      Player bestEnemy = null;

      for(var i = 0; i < enemyPriority.Length; i++) {
        if(enemyPriority[i] > highestVal) {
          highestVal = enemyPriority[i];
          bestEnemy = enemies[i];
        }
      }

      Debug.Log("AI " + player.photonView.ViewID + " selecting enemy " + bestEnemy.photonView.ViewID);
      phase.ClickedOnPlayer(player, bestEnemy);
    }
  }
}
