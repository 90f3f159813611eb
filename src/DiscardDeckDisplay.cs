/*
 * Acts as a player's discard pile: it registers on its owner, sits at the airship's discard
 * anchor, refuses draws and notifies upgrade effects on order cards that land in it.
 */
using UnityEngine;

public class DiscardDeckDisplay : DeckDisplay {
	protected override void OnInitialized() {
		owner.discardDeck = this;

		transform.position = owner.airship.discardDeckStart.position;
		transform.rotation = owner.airship.discardDeckStart.rotation;

		transform.SetParent(owner.airship.pivot, true);
	}

	protected override void OnCardAddedToDeck(CardDisplay card) {
		OrderDisplay orderCard = card as OrderDisplay;

		// Only order cards carry upgrade slots; empty slots and upgrades without an effect are
		// skipped.
		if (orderCard) {
			for (int i = 0; i < orderCard.slots.Length; i++) {
				if (orderCard.slots[i].upgrade == null || orderCard.slots[i].upgrade.effect == null)
					continue;

				orderCard.slots[i].upgrade.effect.OnDiscarded();
			}
		}
	}

	public override bool CanDraw() {
		return false;
	}
}
