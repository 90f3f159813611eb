/*
 * Offers the local player an option to return a card from a combat deck to its owner's hand.
 * Listeners are added in layers. Phase events are always watched, turn events only from the start
 * of a ReturnEffectPhase, and close-up events only during the local player's own turn. Each layer
 * is removed when its turn or phase ends. Choosing the option clears the close-ups and sends the
 * ReturnCard RPC to every client.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Return Card", menuName = "Data/Options/Return Card")]
public class ReturnCardEffect : ConditionalOption
{
    public override void InitializeInstance()
    {
        Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
        Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
    }

    public override void OnChosen(ConditionalOptionDisplay display)
    {
        base.OnChosen(display);

        // The card is found through the options display that showed this option.
        CardDisplay card = display.owner.owner;
        display.owner.Dismiss(this);
        Player.current.hand.cardCloseUp.DismissCard(card);
        Player.current.hand.deckCloseUp.DismissCard(card);
        card.inDeck.UnexamineDeck();
        Scene.data.cardEffects.photonView.RPC("ReturnCard", Photon.Pun.RpcTarget.All, card.photonView.ViewID, Player.current.photonView.ViewID);
    }

    private void PhaseStarted(Phase phase)
    {
        if (phase is ReturnEffectPhase)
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
        // Only cards lying in a CombatDeckDisplay get the option; cards in hand or in other decks
        // do not.
        if (card.inDeck && card.inDeck is CombatDeckDisplay)
        {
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

    private void PhaseEnded(Phase phase)
    {
        // Removing a listener that was never added does nothing, so any phase end can clear every
        // layer.
        Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
        Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
        Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
    }
}
