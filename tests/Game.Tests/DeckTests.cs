// Decks and close-ups (DeckDisplay, OrderDeckDisplay, CloseUp) in a dealt game against one AI.
using System.Collections.Generic;
using System.Linq;
using Xunit;
using static GameBoot;
using StateType = CardDisplay.CardState.Type;

/// <summary>
/// In the dealt state these tests read, each starting deck holds 4 cards and each hand holds 8,
/// which gives the counts asserted below.
/// </summary>
public class DeckTests
{
	[Fact]
	public void DrawDealsTheTopCardIntoTheDeckOwnersHand()
	{
		ToDealtHands();
		DeckDisplay deck = Bot.startingDeck;
		CardDisplay top = deck.TopCardRaw;

		// Draw returns the card it took. The deck drops to 3 and the bot's hand rises to 9, while
		// the human's hand stays at 8, so the card reaches only the deck owner's hand.
		Assert.Same(top, deck.Draw());

		Assert.Equal(3, deck.cards.Count);
		Assert.DoesNotContain(top, deck.cards);
		Assert.Null(top.inDeck);
		Assert.Same(Bot.hand, top.inHand);
		Assert.Equal(9, Bot.hand.cards.Count);
		Assert.Equal(8, Human.hand.cards.Count);
		Assert.Equal(StateType.Hand, top.CurrentState.type);
		// The card's state list no longer holds an InDeck entry; a newer Hand state on top of it
		// is not enough.
		Assert.DoesNotContain(top.states, s => s.type == StateType.InDeck);
	}

	[Fact]
	public void EmptyOrderDeckShufflesTheDiscardPileBackBeforeDrawing()
	{
		ToDealtHands();
		DeckDisplay deck = Human.startingDeck, discard = Human.discardDeck;
		// Drawing out the 4 cards leaves the order deck empty and the human holding 12.
		while (deck.cards.Count > 0)
			deck.Draw();
		// Discarded from the hand as the draw phase discards extra cards.
		foreach (CardDisplay card in Human.hand.cards.ToList())
		{
			Human.hand.RemoveCard(card.photonView.ViewID);
			discard.AddCardToDeck(card.photonView.ViewID, discard.cards.Count);
		}
		List<CardDisplay> discarded = discard.cards.ToList();
		Assert.Equal(12, discarded.Count);
		Assert.All(discarded, c => Assert.True(c.FaceUp));

		// Drawing from the empty deck must first move the whole discard pile back into it.
		CardDisplay drawn = deck.Draw();

		Assert.Empty(discard.cards);
		Assert.Same(Human.hand, drawn.inHand);
		List<CardDisplay> dealt = deck.cards.Append(drawn).ToList();
		// The deck plus the drawn card are the same 12 cards as the pile, compared in view ID
		// order. The unsorted comparison that follows then requires a different order, so a pile
		// returned unshuffled fails.
		Assert.Equal(discarded.OrderBy(c => c.photonView.ViewID), dealt.OrderBy(c => c.photonView.ViewID));
		Assert.NotEqual(discarded, dealt);
		// Cards back in the deck belong to it and lie face down again.
		Assert.All(deck.cards, c => { Assert.Same(deck, c.inDeck); Assert.False(c.FaceUp); });
	}

	[Fact]
	public void DeckIgnoresDrawsAndRemovalsItCannotServe()
	{
		ToDealtHands();
		DeckDisplay deck = Human.startingDeck;
		while (deck.cards.Count > 0)
			deck.Draw();

		// Order deck and discard pile both empty.
		Assert.Null(deck.Draw());
		Assert.Equal(12, Human.hand.cards.Count);

		// A card that is not in the deck (RPCs and local calls interleave).
		DeckDisplay botDeck = Bot.startingDeck;
		CardDisplay inHand = Bot.hand.cards[0];
		// Removing a view ID the deck does not hold leaves its 4 cards, and the card's place in
		// the hand, unchanged.
		botDeck.RemoveCardFromDeck(inHand.photonView.ViewID);
		Assert.Equal(4, botDeck.cards.Count);
		Assert.Same(Bot.hand, inHand.inHand);
	}

	[Fact]
	public void FullCloseUpLetsItsOldestCardGoAndTogglesOff()
	{
		ToDealtHands();
		Hand hand = Human.hand;
		CloseUp closeUp = hand.cardCloseUp;
		CardDisplay first = hand.cards[0], second = hand.cards[1];
		List<CardDisplay> dismissed = new List<CardDisplay>();
		// The listener records each card the close-up lets go, in order.
		closeUp.dismissEvent.AddListener((c, card) => dismissed.Add(card));

		closeUp.ExamineCard(first);
		Assert.Equal(StateType.CardCloseUp, first.CurrentState.type);
		Assert.Same(closeUp.transform, first.transform.parent);

		// While the close-up holds first, examining second dismisses first back to its hand state
		// and under hand.cardsParent.
		closeUp.ExamineCard(second);
		Assert.Equal(new[] { second }, closeUp.examiningCards);
		Assert.Equal(new[] { first }, dismissed);
		Assert.Equal(StateType.Hand, first.CurrentState.type);
		Assert.Same(hand.cardsParent, first.transform.parent);

		// Examining a held card again puts it back.
		closeUp.ExamineCard(second);
		Assert.Empty(closeUp.examiningCards);
		Assert.Equal(StateType.Hand, second.CurrentState.type);

		// Dismissing a card that is not held does nothing.
		closeUp.DismissCard(first);
		// second is listed because of the toggle-off above; the call on first adds no entry.
		Assert.Equal(new[] { first, second }, dismissed);
	}

	[Fact]
	public void DeckCloseUpHoldsTheWholeDeck()
	{
		ToDealtHands();
		DeckDisplay deck = Human.startingDeck;
		CloseUp closeUp = Human.hand.deckCloseUp;

		// All 4 deck cards enter the deck close-up yet stay in deck.cards, since the check below
		// walks the deck.
		deck.ExamineDeck();

		Assert.Equal(4, closeUp.examiningCards.Count);
		Assert.All(deck.cards, c =>
		{
			Assert.Contains(c, closeUp.examiningCards);
			Assert.Equal(StateType.DeckCloseUp, c.CurrentState.type);
			Assert.True(c.BeingExaminedInDeck);
		});

		// Unexamining empties the close-up and returns each card to the InDeck state.
		deck.UnexamineDeck();

		Assert.Empty(closeUp.examiningCards);
		Assert.All(deck.cards, c => Assert.Equal(StateType.InDeck, c.CurrentState.type));
	}
}
