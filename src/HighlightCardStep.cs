/*
 * Shows or hides, according to state, the outline of each card in the local player's hand whose
 * name appears in cardNamesToHighlight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Highlight Card Step", menuName = "Tutorial/Highlight Card Step")]
public class HighlightCardStep : TutorialStep
{
	public List<string> cardNamesToHighlight;
	public bool state;
	
	protected override void OnStarted()
	{
		foreach (CardDisplay card in Player.current.hand.cards)
		{
			// Cards that are not named keep whatever outline they already had.
			if(cardNamesToHighlight.Contains(card.name))
			{
				card.outline.Show(state);
			}
		}
	}
}
