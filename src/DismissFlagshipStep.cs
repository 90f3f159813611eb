/*
 * Reports finished only when a setup phase is current and the local flagship is in close-up.
 * Reading the property at that moment also dismisses that close-up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dismiss Flagship", menuName = "Tutorial/Dismiss Flagship")]
public class DismissFlagshipStep : TutorialStep
{
	public override bool finished
	{
		get
		{
			if (!(gameState.currentPhase is SetupPhase)) { return false; }

			if (!Player.current.hand.cardCloseUp.examiningCards.Contains(Player.current.flagship)) { return false; }

			Player.current.hand.cardCloseUp.DismissCard(Player.current.flagship);
			return true;
		}
	}
}
