/*
 * Locks or unlocks, according to state, the market cards in any column whose names are listed in
 * cardNames. Market cards that are not listed keep their current lock.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Make Market Card Playable", menuName = "Tutorial/Make Market Card Playable")]
public class MarketPlayableStateStep : TutorialStep
{
	public List<string> cardNames;
	public bool state;

	protected override void OnStarted()
	{
		foreach(MarketColumn column in Scene.data.market.columns)
		{
			foreach(CardDisplay marketCardDisplay in column.cards)
			{
				if(cardNames.Contains(marketCardDisplay.name))
				{
					(marketCardDisplay as OrderDisplay).locked = state;
				}
			}
		}
	}
}
