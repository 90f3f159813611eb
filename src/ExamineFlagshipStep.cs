/*
 * Opens the local player's flagship card in the hand's close-up view when the step starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Examine Flagship", menuName = "Tutorial/Examine Flagship")]
public class ExamineFlagshipStep : TutorialStep
{
	protected override void OnStarted()
	{
		Player.current.hand.cardCloseUp.ExamineCard(Player.current.flagship);
	}
}
