/*
 * Sets the locked flag to state on each card in the local player's hand whose name is in
 * cardNames. Other cards keep their current lock.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Make Card Playable", menuName = "Tutorial/Make Card Playable")]
public class CardPlayableStateStep : TutorialStep
{
	public List<string> cardNames;
	public bool state;

	protected override void OnStarted()
	{
		foreach (CardDisplay cardDisplay in Player.current.hand.cards)
		{
			Debug.Log("Card name " + cardDisplay.name + " being checked against list of card names to be made platable");
			// Matching uses an exact, case-sensitive List.Contains, so a name listed twice changes
			// nothing.
			if (cardNames.Contains(cardDisplay.name))
			{
				(cardDisplay as OrderDisplay).locked = state;
			}
		}
	}
}
