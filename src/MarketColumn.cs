/*
 * Manages one market column of three slots, filled from the market deck's top card and laid out
 * backwards along local z at cardSpacing. Shifting moves the remaining cards into empty slots
 * nearer the end and then refills every empty slot from the deck, starting at the last slot.
 */
using UnityEngine;

public class MarketColumn : MonoBehaviour {
	private const int marketSize = 3;
	public CardDisplay[] cards = new CardDisplay[marketSize];

	public DeckDisplay marketDeck;

	public float cardSpacing;

	public void Initialize() {
		for (int i = 0; i < marketSize; i++) {
			AddCardToIndex(i);
		}
	}

	public void AddCardToIndex(int index) {
		// Takes the deck's top card face up, so the deck must hold at least one card.
		CardDisplay card = marketDeck.TopCardRaw;
		marketDeck.RemoveCardFromDeck(card.photonView.ViewID);
		card.FaceUp = true;

		cards[index] = card;

		RegenerateCards();
	}

	public void RemoveCard(CardDisplay card) {
		RemoveCardAt(IndexOf(card));
	}

	public void RemoveCardAt(int index) {
		// An index of -1 is ignored, so removing a card that is not in this column does nothing.
		if (index > -1) {
			CardDisplay card = cards[index];
			cards[index] = null;

			card.RemoveState(CardDisplay.CardState.Type.Market);
		}
	}

	public void ShiftCards() {
		// Example: [A, null, C] first becomes [null, A, C] because A moves into slot 1, and then
		// slot 0 is refilled.
		for (int i = cards.Length - 2; i > -1; i--) {
			if (cards[i]) {
				MoveToBottomOfColumn(i);
			}
		}

		for (int i = cards.Length - 1; i > -1; i--) {
			if (cards[i] == null) {
				AddCardToIndex(i);
			}
		}

		RegenerateCards();
	}

	private void MoveToBottomOfColumn(int cardIndex) {
		for (int i = cards.Length - 1; i > -1; i--) {
			if (cards[i] == null) {
				MoveCardToIndex(cardIndex, i);
				break;
			}
		}
	}

	private void MoveCardToIndex(int prevIndex, int index) {
		CardDisplay card = cards[prevIndex];
		cards[index] = card;
		cards[prevIndex] = null;
	}

	private void RegenerateCards() {
		for (int i = 0; i < cards.Length; i++) {
			if (cards[i] == null)
				continue;

			CardDisplay.CardState state = cards[i].GetState(CardDisplay.CardState.Type.Market);
			// Slot i sits cardSpacing * i behind the column, so a spacing of 2 puts slot 2 at z =
			// -4.
			state.targetPos = -Vector3.forward * cardSpacing * i;
			state.targetRot = Quaternion.identity;

			cards[i].SetStateParent(CardDisplay.CardState.Type.Market, transform);
		}
	}

	public bool Contains(CardDisplay candidate) {
		foreach (CardDisplay display in cards) {
			if (display == candidate)
				return true;
		}

		return false;
	}

	public int IndexOf(CardDisplay display) {
		for (int i = 0; i < cards.Length; i++) {
			if (display == cards[i])
				return i;
		}

		return -1;
	}
}
