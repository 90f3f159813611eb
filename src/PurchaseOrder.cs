/*
 * Lets the local player, on their turns in a BuyReplaceOrdersPhase, start purchasing an unlocked
 * order from a market column. Choosing it switches to craftPhase and the current player's turn,
 * then records the order and this option on the resulting CraftPhase, where CraftCard reads
 * cardToPurchase.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Purchase Order", menuName = "Data/Options/PurchaseOrder")]
public class PurchaseOrder : ConditionalOption
{
	public Phase craftPhase;
	public Bonus crystal;

	public override void InitializeInstance()
	{
		Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
		Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
	}

	public override void OnChosen(ConditionalOptionDisplay display)
	{
		base.OnChosen(display);

		OrderDisplay order = display.owner.owner as OrderDisplay;

		Player.current.hand.cardCloseUp.DismissCard(order);

		Scene.data.gameState.SwitchPhase(craftPhase, Player.current);
		Scene.data.gameState.SwitchTurn(Player.current);

		// This is read after the switch, so currentPhase must be a CraftPhase by then or cPhase is
		// null.
		CraftPhase cPhase = Scene.data.gameState.currentPhase as CraftPhase;
		cPhase.cardToPurchase = order;
		cPhase.purchaseOption = this;
	}

	private void PhaseStarted(Phase phase)
	{
		if (phase is BuyReplaceOrdersPhase)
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
		if (card.InMarketColumn)
		{
			// Assumes every market-column card is an OrderDisplay; any other card makes order
			// null, and the locked check then throws.
			OrderDisplay order = card as OrderDisplay;

			if (order.locked) { return; }

			displayText = "Purchase order";
			card.optionsDisplay.Display(this);
		}
	}

	private void CardDismissed(CloseUp closeUp, CardDisplay card)
	{
		card.optionsDisplay.Dismiss(this);
	}

	private void TurnEnded(Player turnOwner)
	{
		Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
	}

	/// <summary>
	/// Runs for every ending phase, clearing both the turn and the close-up listeners.
	/// </summary>
	private void PhaseEnded(Phase phase)
	{
		Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
		Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

		Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
	}
}
