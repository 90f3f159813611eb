/*
 * Lets the local player discard an order they own from a hand for a bonus during one configured
 * phase, at most uses times between cleanups (-1 means unlimited). The phase's start attaches the
 * close-up listeners either for the whole phase or, if applicableMyTurnOnly is set, only during
 * the local player's turns. Choosing counts a use and runs OnDiscarded, which subclasses replace;
 * _used resets when a CleanupPhase ends.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Discard for Bonus", menuName = "Data/Options/Discard For Bonus")]
public class DiscardForBonus : ConditionalOption
{
	public Phase applicablePhase;
	public bool applicableMyTurnOnly;
	public Bonus bonusToAward;
	public int bonusQuantity;
	public int uses = -1;

	private int _used;

	public override void InitializeInstance()
	{
		Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
		Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
	}

	public override void OnChosen(ConditionalOptionDisplay display)
	{
		base.OnChosen(display);

		CardDisplay card = display.owner.owner;
		DiscardCardForBonus(card);
	}

	public void DiscardCardForBonus(CardDisplay card)
	{
		_used++;
		OnDiscarded(card);
	}

	protected virtual void OnDiscarded(CardDisplay card)
	{
		// The current phase must be a PlayOrdersPhase here or the cast gives null; the bonus, hand
		// removal and discard go to all clients by RPC, with the card placed at the discard deck's
		// current count, its end.
		Player.current.hand.cardCloseUp.DismissCard(card);
		(Scene.data.gameState.currentPhase as PlayOrdersPhase).invalidatePass = true;

		Player.current.photonView.RPC("AddTempBonus", RpcTarget.All, bonusToAward.Index, bonusQuantity);

		if (card.inHand)
		{
			card.inHand.photonView.RPC("RemoveCard", RpcTarget.All, card.photonView.ViewID);
		}
		Player.current.discardDeck.photonView.RPC("AddCardToDeck", RpcTarget.All, card.photonView.ViewID, Player.current.discardDeck.cards.Count);

		Player.current.Log(card.owner.name + " discarded a card for " + bonusQuantity + " " + bonusToAward.name.ToLower() + ".", card.owner, () =>
		{
			card.notification.text = "Discarded using flagship ability by " + card.owner.name;
			Player.current.hand.notificationCloseUp.ExamineCard(card);
			return;
		});
	}

	private void PhaseStarted(Phase phase)
	{
		// Exact type match: a phase whose type is a subclass of applicablePhase's type does not
		// qualify.
		if (phase.GetType() == applicablePhase.GetType())
		{
			if (applicableMyTurnOnly)
			{
				Scene.data.gameState.startedTurnEvent.AddListener(TurnStarted);
				Scene.data.gameState.endedTurnEvent.AddListener(TurnEnded);
			}
			else
			{
				Player.current.hand.cardCloseUp.examineEvent.AddListener(CardExamined);
				Player.current.hand.cardCloseUp.dismissEvent.AddListener(CardDismissed);
			}
		}
	}

	private void TurnStarted(Player turnOwner)
	{
		if (turnOwner == Player.current)
		{
			// Removing before adding keeps a repeated turn start from registering the handlers
			// twice.
			Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
			Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
			Player.current.hand.cardCloseUp.examineEvent.AddListener(CardExamined);
			Player.current.hand.cardCloseUp.dismissEvent.AddListener(CardDismissed);
		}
	}

	private void CardExamined(CloseUp closeUp, CardDisplay card)
	{
		if (locked) { return; }

		Debug.Log("Examining card " + card.name + " with bonus " + name + " on turn for " + Scene.data.gameState.turnOwner.name);

		// With uses 2, the option shows for the first two discards and stays hidden from the third
		// until _used resets.
		if (uses == -1 || _used < uses)
		{
			if (card.photonView.IsMine && card is OrderDisplay && card.inHand)
			{
				OnAboutToBeDisplayed();
				card.optionsDisplay.Display(this);
			}
		}
	}

	protected virtual void OnAboutToBeDisplayed()
	{

	}

	private void CardDismissed(CloseUp closeUp, CardDisplay card)
	{
		card.optionsDisplay.Dismiss(this);
	}

	private void TurnEnded(Player turnOwner)
	{
		Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
		// Also withdraws the option from cards still open in the close-up, so it does not linger
		// after the turn.
		foreach (CardDisplay card in Player.current.hand.cardCloseUp.examiningCards)
		{
			CardDismissed(null, card);
		}
	}

	private void PhaseEnded(Phase phase)
	{
		if (phase is CleanupPhase)
		{
			_used = 0;
		}

		if (phase.GetType() == applicablePhase.GetType())
		{
			Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
			Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

			// Calling TurnEnded here also removes the close-up listeners that were attached for
			// the whole phase when applicableMyTurnOnly is false.
			TurnEnded(Scene.data.gameState.turnOwner);
		}
	}

}
