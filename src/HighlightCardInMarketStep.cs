/*
 * Shows or hides the outline, according to state, on every card in every market column whose name
 * equals cardNameToHighlight. Copies of that card in several columns are all affected.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Highlight Card In Market Step", menuName = "Tutorial/Highlight Card In Market Step")]
public class HighlightCardInMarketStep : TutorialStep
{
	public string cardNameToHighlight;
	public bool state;

	protected override void OnStarted()
	{
		foreach(MarketColumn column in Scene.data.market.columns)
		{
			foreach(CardDisplay display in column.cards)
			{
				if(display.name == cardNameToHighlight)
				{
					display.outline.Show(state);
				}
			}
		}
	}
}
