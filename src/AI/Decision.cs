using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Decision", menuName = "AI/Decision")]
  public class Decision : ScriptableObject {
    public enum Role { Any, Attacker, Defender }

    // Matched by type: the running phase is a copy of the asset
    public Phase phase;
    // false: once when the phase starts; true: at each start of the AI's own turn
    public bool ownTurn;
    public Role role;
    public List<AIAction> actions = new List<AIAction>();
    // Optional, one per action; otherwise every action is as likely
    public List<float> weights = new List<float>();

    public bool Matches(Phase current, bool turn, Player player) {
      if(phase == null || current == null || phase.GetType() != current.GetType() || ownTurn != turn)
        return false;

      switch(role) {
        case Role.Attacker:
          return Scene.data.gameState.attacker == player;
        case Role.Defender:
          return Scene.data.gameState.defender == player;
        default:
          return true;
      }
    }

    public AIAction ChooseAction() {
      if(actions.Count == 0)
        return null;

      if(weights.Count != actions.Count)
        return actions[Random.Range(0, actions.Count)];

      var roll = Random.Range(0f, weights.Sum());
      for(var i = 0; i < actions.Count; i++) {
        if(roll < weights[i])
          return actions[i];
        roll -= weights[i];
      }

      return actions[actions.Count - 1];
    }
  } // Decision
} // AI
