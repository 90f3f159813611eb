/*
 * Acts as a player's draw deck, placed at the airship's order-deck anchor. When a draw finds it
 * empty, it refills from the owner's discard pile.
 */
using UnityEngine;

public class OrderDeckDisplay : DeckDisplay {
	protected override void OnInitialized() {
		owner.startingDeck = this;

		transform.position = owner.airship.orderDeckStart.position;
		transform.rotation = owner.airship.orderDeckStart.rotation;

		transform.SetParent(owner.airship.pivot, true);

		print("Parented " + name + " to player with owner id " + owner.photonView.ViewID);
	}

	protected override void OnWantsToDrawCard() {
		if (cards.Count == 0) {
			Debug.Log(name + " reshuffling from discard " + Time.time);

			// Discard cards are pulled from the last index to the first, each one is inserted at
			// index 0, and the deck is shuffled once at the end.
			for (int i = owner.discardDeck.cards.Count - 1; i > -1; i--) {
				CardDisplay card = owner.discardDeck.RemoveCardBase(i);

				if (card) {
					AddCardToDeck(card.photonView.ViewID, 0);
				}
			}

			Shuffle();
		}
	}
}
