/*
 * Calls the market's ReplaceCard, by network view ID, for each card in the first market column
 * except those named unlessItContainsCard.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Replace Market Card", menuName = "Tutorial/Replace Market Card")]
public class ReplaceMarketCardsStep : TutorialStep
{
	public string unlessItContainsCard;

	protected override void OnStarted()
	{
		foreach (CardDisplay display in Scene.data.market.columns[0].cards)
		{
			if (display.name != unlessItContainsCard)
			{
				Scene.data.market.ReplaceCard(display.photonView.ViewID);
			}
		}
	}
}
