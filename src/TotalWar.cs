/*
 * Game type that ends the game with a total war phase once all players but one are eliminated. It
 * counts eliminations from each player's event and, when the count reaches players minus one,
 * waits for the current phase to end before switching.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Total War", menuName = "Data/Game Types/Total War")]
public class TotalWar : GameType
{
	private int _eliminatedPlayerCount = 0;
	
	override public void InitializeInstance()
	{
		foreach (Player player in Scene.data.players)
		{
			player.playerEliminatedEvent.AddListener(OnPlayerEliminated);
		}
	}
	
	private void OnPlayerEliminated(Player player)
	{
		_eliminatedPlayerCount++;
		
		// Exact comparison: with 3 players the end listener is added on the second elimination
		// only.
		if (_eliminatedPlayerCount == Scene.data.players.Count - 1)
		{
			Scene.data.gameState.endedPhaseEvent.AddListener(EndGame);
		}
	}
	
	private void EndGame(Phase endedPhase)
	{
		// Removes itself first so the switch happens once; if no TotalWarPhase is among the
		// phases, nothing changes.
		Scene.data.gameState.endedPhaseEvent.RemoveListener(EndGame);
		TotalWarPhase totalWarPhase = null;
		foreach (Phase phase in Scene.data.gameState.Phases)
		{
			totalWarPhase = phase as TotalWarPhase;
			if (totalWarPhase != null)
			{
				Scene.data.gameState.SwitchPhase(totalWarPhase, Player.current);
				return;
			}
		}
	}
}
