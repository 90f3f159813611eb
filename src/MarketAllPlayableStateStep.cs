/*
 * Locks or unlocks, according to state, every card in every market column, whatever its name,
 * treating each display as an OrderDisplay.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Make All Market Cards Playable", menuName = "Tutorial/Make All Market Cards Playable")]
public class MarketAllPlayableStateStep : TutorialStep
{
	public bool state;

	protected override void OnStarted()
	{
		foreach(MarketColumn column in Scene.data.market.columns)
		{
			foreach(CardDisplay marketCardDisplay in column.cards)
			{
				(marketCardDisplay as OrderDisplay).locked = state;
			}
		}
	}
}
