/*
 * Game type that watches phase endings: after a crystal-gain phase ends while at least one player
 * is eliminated, it stops listening and switches to the race phase. Its divisors turn hull and
 * crystal totals into victory points in RaceInfo.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Race for the Throne", menuName = "Data/Game Types/Race for the Throne")]
public class RaceForTheThrone : GameType
{
	public Phase raceForTheThronePhase = null;
	public const int hullVicPtDivisor = 2;
	public const int crystalVicPtDivisor = 4;

	override public void InitializeInstance()
	{
		Scene.data.gameState.endedPhaseEvent.AddListener(OnPhaseEnded);
	}
	
	public void OnPhaseEnded(Phase phase)
	{
		bool playerIsEliminted = false;
		foreach (Player player in Scene.data.players)
		{
			if (player.eliminated)
				playerIsEliminted = true;
		}
		
		// Both conditions must hold in the same check; an elimination during another phase waits
		// until the next crystal phase ends.
		if (playerIsEliminted && phase is GainCrystalsPhase)
		{
			Debug.Log("Ended crystals phase");
			// The listener is removed before switching, so the race phase is entered only once.
			Scene.data.gameState.endedPhaseEvent.RemoveListener(OnPhaseEnded);
			Scene.data.gameState.SwitchPhase(raceForTheThronePhase, Player.current);
		}
	}
}
