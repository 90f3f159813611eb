/*
 * Base for AI actions: AIPlayer copies the chosen asset, calls InitializeInstance with itself,
 * then Execute.
 */
using UnityEngine;

namespace AI {
  public abstract class AIAction : ScriptableObject {
    protected AIPlayer player;
    protected GameState gameState;

    public virtual void InitializeInstance(AIPlayer initializer, Decision decision) {
      player = initializer;
      gameState = Scene.data.gameState;
    }

    public abstract void Execute();
  } // AIAction
} // AI
