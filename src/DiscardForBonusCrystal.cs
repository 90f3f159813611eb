/*
 * During a GainCrystalsPhase, relabels the discard option with that phase's crystal count and
 * passes the discard to the phase instead of awarding a bonus.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Discard for Bonus Crystal", menuName = "Data/Options/Discard For Bonus Crystal")]
public class DiscardForBonusCrystal : DiscardForBonus
{
	private GainCrystalsPhase _crystalsPhase;

	protected override void OnAboutToBeDisplayed()
	{
		_crystalsPhase = Scene.data.gameState.currentPhase as GainCrystalsPhase;
		displayText = "Discard for " + _crystalsPhase.numCrystalsToGain + " crystal";
	}

	protected override void OnDiscarded(CardDisplay card)
	{
		Player.current.hand.cardCloseUp.DismissCard(card);
		// Uses the phase cached when the option was displayed.
		_crystalsPhase.DiscardCardForCrystal(Player.current, card);
	}
}
