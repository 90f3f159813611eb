/*
 * Sets the locked flag of every card in the local player's hand to state, treating each card as an
 * OrderDisplay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Make Hand Playable", menuName = "Tutorial/Make Hand Playable")]
public class HandPlayableStateStep : TutorialStep
{
	public bool state;

	protected override void OnStarted()
	{
		foreach (CardDisplay cardDisplay in Player.current.hand.cards)
		{
			(cardDisplay as OrderDisplay).locked = state;
		}
	}
}
