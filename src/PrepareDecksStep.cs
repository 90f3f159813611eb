/*
 * Renames the step's player to playerName, then rigs three decks so that named cards are drawn
 * first. The decks are the local player's starting deck, the step's player's starting deck and the
 * market deck.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Prepare Decks", menuName = "Tutorial/Prepare Decks")]
public class PrepareDecksStep : TutorialStep
{
	public string playerName;

	public List<string> cardsToDrawFromPlayerDeck = new List<string>();
	public List<string> cardsToDrawFromAIDeck = new List<string>();
	public List<string> cardsToDrawFromMarketDeck = new List<string>();

	protected override void OnStarted()
	{
		//Rename the ai
		player.name = playerName;

		//Set up - rig orders in hand
		AddCardsByNameToTopOfDeck(Player.current.startingDeck, cardsToDrawFromPlayerDeck);
		AddCardsByNameToTopOfDeck(player.startingDeck, cardsToDrawFromAIDeck);
		AddCardsByNameToTopOfDeck(Scene.data.market.deck, cardsToDrawFromMarketDeck);
	}

	/// <summary>
	/// Swaps each listed card towards the top of the deck: the first name goes to the last index,
	/// the second to just below it, and so on. The deck is then regenerated. A name that is not
	/// found moves nothing, but later names still use their own offset.
	/// </summary>
	private void AddCardsByNameToTopOfDeck(DeckDisplay deck, List<string> cardNames)
	{
		for(int i = 0; i < cardNames.Count; i++)
		{
			string cardName = cardNames[i];

			for (int j = 0; j < deck.cards.Count; j++)
			{
				CardDisplay display = deck.cards[j];
				if (display.name == cardName)
				{
					//Bring preferred card to top
					int topIndex = deck.cards.Count - (1 + i);

					// Example: with ten cards and i = 1, topIndex is 10 - 2 = 8, so the second
					// listed name sits just under the first, which is at index 9.
					CardDisplay topDisplay = deck.cards[topIndex];
					deck.cards[topIndex] = display;
					deck.cards[j] = topDisplay;
				}
			}
		}

		deck.RegenerateDeck();
	}
}
