/*
 * Makes the step's player choose the local player as its attack target in the current select-enemy
 * phase.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AI Target Player Step", menuName = "Tutorial/AI Target Player Step")]
public class AITargetPlayerStep : TutorialStep
{
	protected override void OnStarted()
	{
		(gameState.currentPhase as SelectEnemyPhase).ClickedOnPlayer(player, Player.current);
	}
}
