/*
 * Picks a uniformly random player other than the AI and reports it to the current enemy-selection
 * phase as if it were clicked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Select Random Target", menuName = "AI/Actions/Select Random Target")]
  public class SelectRandomTarget : AIAction {
    public override void Execute() {
      var phase = gameState.currentPhase as SelectEnemyPhase;

      var enemies = new List<Player>(Scene.data.players);
      enemies.Remove(player);
      // Integer range excludes the count, so every index can be drawn.
      var enemy = enemies[Random.Range(0, enemies.Count)];

      Debug.Log("AI " + player.photonView.ViewID + " selecting enemy " + enemy.photonView.ViewID);
      phase.ClickedOnPlayer(player, enemy);
    }
  }
}
