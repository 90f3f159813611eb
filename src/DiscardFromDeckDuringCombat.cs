/*
 * During a DiscardEffectPhase, lets the local player, on their own turn, discard a card examined
 * from a combat deck that belongs to the attacker or defender. Phase start adds turn listeners,
 * the local player's turn start adds close-up listeners, and turn or phase end removes them.
 * Choosing closes the option, the close-up and the deck view, then hands the card to the phase's
 * DiscardCard.
 */
using UnityEngine;
using Photon.Pun;

[CreateAssetMenu(fileName = "Discard From Deck During Combat", menuName = "Data/Options/Discard From Deck During Combat")]
public class DiscardFromDeckDuringCombat : ConditionalOption
{
    public override void InitializeInstance()
    {
        Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
        Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
    }

    public override void OnChosen(ConditionalOptionDisplay display)
    {
        base.OnChosen(display);

        CardDisplay card = display.owner.owner;

        // The current phase must be a DiscardEffectPhase, or the cast yields null and the
        // DiscardCard call throws.
        DiscardEffectPhase effectPhase = Scene.data.gameState.currentPhase as DiscardEffectPhase;

        display.owner.Dismiss(this);
        Player.current.hand.cardCloseUp.DismissCard(card);
        card.inDeck.UnexamineDeck();
        effectPhase.DiscardCard(card);
    }

    private void PhaseStarted(Phase phase)
    {
        if (phase is DiscardEffectPhase)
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
        // The card must sit in a combat deck whose owner is the current attacker or defender;
        // cards in hands or in other decks get no option.
        if (card.inDeck && card.inDeck is CombatDeckDisplay)
        {
            if (card.inDeck.owner == Scene.data.gameState.attacker || card.inDeck.owner == Scene.data.gameState.defender)
            {
                card.optionsDisplay.Display(this);
            }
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
    /// Runs for every ending phase; removing listeners that are not attached does nothing.
    /// </summary>
    private void PhaseEnded(Phase phase)
    {
        Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
        Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
        Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
    }
}
