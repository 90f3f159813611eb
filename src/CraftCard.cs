/*
 * Offers a crafting option during a CraftPhase. When the local player examines an unlocked order
 * in their own attack or defense deck, it previews the pending purchase's first upgrade in that
 * order's matching slot, if they can afford it. Listeners are layered: phase start adds turn
 * listeners, the local player's turn adds close-up listeners, and turn or phase end removes them.
 * Choosing the option completes the craft through CraftPhase, then switches to purchasePhase and
 * to the current player's turn.
 */
using Photon.Pun;
using AI;
using UnityEngine;

[CreateAssetMenu(fileName = "Craft Card", menuName = "Data/Options/CraftCard")]
public class CraftCard : ConditionalOption
{
	public override void InitializeInstance()
	{
		Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
		Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
	}

	public override void OnChosen(ConditionalOptionDisplay display)
	{
		base.OnChosen(display);

		CraftPhase craftPhase = Scene.data.gameState.currentPhase as CraftPhase;
		OrderDisplay order = display.owner.owner as OrderDisplay;

		Player.current.hand.cardCloseUp.DismissCard(order);
		order.inDeck.UnexamineDeck();

		craftPhase.CraftPurchaseWithCard(order);

		Scene.data.gameState.SwitchPhase(purchasePhase, Player.current);
		Scene.data.gameState.SwitchTurn(Player.current);
	}

	public Phase purchasePhase;

	private void PhaseStarted(Phase phase)
	{
		if (phase is CraftPhase)
		{
			Scene.data.gameState.startedTurnEvent.AddListener(TurnStarted);
			Scene.data.gameState.endedTurnEvent.AddListener(TurnEnded);
		}
	}

	private void TurnStarted(Player turnOwner)
	{
		if (turnOwner == Player.current)
		{
			Player.current.hand.cardCloseUp.examineEvent.AddListener(CardExamined);
			Player.current.hand.cardCloseUp.dismissEvent.AddListener(CardDismissed);
		}
	}

	private void CardExamined(CloseUp closeUp, CardDisplay card)
	{
		OrderDisplay order = card as OrderDisplay;

		if (order == null || order.locked)
		{
			return;
		}

		CraftPhase craftPhase = Scene.data.gameState.currentPhase as CraftPhase;

		// Only orders in the current player's attack or defense deck get the option, and only when
		// their slot at the pending card's upgrade index is still empty.
		if (order.inDeck == Player.current.attackDeck || order.inDeck == Player.current.defenseDeck)
		{
			Slot freeUpgradeSlot = order.slots[craftPhase.cardToPurchase.UpgradeSlotIndex];

			if (freeUpgradeSlot.upgrade == null)
			{
				int discount = BuyFromMarketUtility.GetDiscountForPlayer(order.owner) + order.Discount;
				// Cost is floored at zero: cost 5 with discount 2 + 1 gives 2 crystals, while cost
				// 2 with discount 4 gives 0, never a negative price.
				int crystalCost = Mathf.Max(craftPhase.cardToPurchase.Cost - discount, 0);

				if (crystalCost <= Player.current.CrystalCount)
				{
					displayText = "Upgrade for " + crystalCost + " crystals";
					freeUpgradeSlot.outline.Show(true);

					// The upgrade is installed as a preview while the card is examined;
					// CardDismissed resets the selected slot with a null upgrade and hides its
					// outline.
					freeUpgradeSlot.InstallUpgrade(craftPhase.cardToPurchase.FirstUpgrade, order);

					card.optionsDisplay.Display(this);
				}
				else
				{
					order.notification.text = "Not enough crystals to upgrade this card";
					Player.current.hand.notificationCloseUp.ExamineCard(order);
				}
			}
		}
	}

	private void CardDismissed(CloseUp closeUp, CardDisplay card)
	{
		Slot slot = card is OrderDisplay ? (card as OrderDisplay).SelectedSlot : null;

		if (slot)
		{
			slot.outline.Show(false);
			slot.InstallUpgrade(null, null);
		}

		card.optionsDisplay.Dismiss(this);
	}

	private void TurnEnded(Player turnOwner)
	{
		Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
	}

	/// <summary>
	/// Runs for every phase that ends, not only CraftPhase; removing a listener that is not
	/// attached has no effect.
	/// </summary>
	private void PhaseEnded(Phase phase)
	{
		Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
		Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

		Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
	}
}
