/*
 * Switches the game to phaseToSwitchTo and gives the turn to either the local player or the step's
 * player, as nextPlayerSetting selects.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Switch Phase Tutorial Step", menuName = "Tutorial/Switch Phase Tutorial Step")]
public class SwitchPhaseAction : TutorialStep
{
	public enum NextPlayer
	{
		Human,
		AI
	}

	public Phase phaseToSwitchTo;
	public NextPlayer nextPlayerSetting;

	protected override void OnStarted()
	{
		Debug.Log("Switching phase action attempting to switch to phase " + phaseToSwitchTo.name);
		
		Player nextPlayer = nextPlayerSetting == NextPlayer.Human ? Player.current : player;

		// The phase is switched before the turn, and the same player is used for both.
		gameState.SwitchPhase(phaseToSwitchTo, nextPlayer);
		gameState.SwitchTurn(nextPlayer);
	}
}
