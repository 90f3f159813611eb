/*
 * Lets the turn owner pick an attack or defense order to upgrade, or cancel. The owner sees
 * pulsing fills and a cancel option, while other players see a waiting message. StartPhase makes
 * this player's own copy of the cancel option, and EndPhase destroys it. CraftPurchaseWithCard
 * completes a market purchase using cardToPurchase. Cancelling closes any open close-ups, then
 * gives phase and turn to the purchase phase for the local player.
 */
using UnityEngine;
using UnityEngine.Events;
using AI;


[CreateAssetMenuAttribute(fileName="Craft Orders Phase", menuName="Phases/Craft Orders Phase")]
public class CraftPhase : Phase {

    public ConditionalOption cancelOption;
    public Phase purchasePhase;

    /// <summary>
    /// Must be set before CraftPurchaseWithCard runs, which reads its UpgradeSlotIndex and then
    /// clears it.
    /// </summary>
    [HideInInspector] public OrderDisplay cardToPurchase;
    public PurchaseOrder purchaseOption;

#region Public API
    public override void StartPhase() {
        Prompt.DisplayTitle("Upgrade");

        // We instantiate a copy of the option so that
        // each player has their own version of the pass option
        cancelOption = Instantiate(cancelOption);
        cancelOption.onChosen.AddListener(ClickedCancelButton);
    }

    public override void StartTurn() {
        if (GameState.turnOwner == Player.current) {
            Prompt.DisplaySubtitle("Choose a card from offense or defense to upgrade");
            Scene.data.phaseOptionsDisplay.Display(cancelOption);

            defaultZoom = Player.current.airship.mainCamLoc;
            Scene.data.mainCamMovement.MoveTo(defaultZoom);
            Player.current.airship.attackFill.SetBool("Pulse", true);
            Player.current.airship.defenseFill.SetBool("Pulse", true);
        } else {
            Prompt.DisplaySubtitle("Waiting for player " + GameState.turnOwner.name + " to upgrade cards");
            Scene.data.phaseOptionsDisplay.Dismiss(cancelOption);
        }
    }

    public void CraftPurchaseWithCard(OrderDisplay card) {
        BuyFromMarketUtility.BuyCardFromMarketForPlayer(card, cardToPurchase, Player.current);
        // Hides the outline on the slot of the crafted card that this upgrade used.
        card.slots[cardToPurchase.UpgradeSlotIndex].outline.Show(false);
        cardToPurchase = null;

        Scene.data.phaseOptionsDisplay.Dismiss(cancelOption);
        Scene.data.market.OnCraftedCard(card);
    }
#endregion

#region Private Methods

    private void ClickedCancelButton(ConditionalOptionDisplay display) {
        // Before switching phases, we need to clean up after
        // ourselves, dismissing cards or closing a deck
        // that are left hanging
        CloseUp handCloseUp = Player.current.hand.cardCloseUp;
        // Walks backward so indices stay valid if DismissCard removes the card from
        // examiningCards.
        for (int i = handCloseUp.examiningCards.Count - 1; i > -1; i--) {
            handCloseUp.DismissCard(handCloseUp.examiningCards[i]);
        }

        CloseUp deckCloseUp = Player.current.hand.deckCloseUp;
        if (deckCloseUp.examiningCards.Count > 0) {
            // The open deck close-up is closed through the deck that its first examined card
            // belongs to.
            deckCloseUp.examiningCards[0].inDeck.UnexamineDeck();
        }

        // Cancelling hands both the phase and the turn to the local player, not to the previous
        // owner.
        GameState.SwitchPhase(purchasePhase, Player.current);
        GameState.SwitchTurn(Player.current);
    }

    public override void EndPhase() {
        purchaseOption = null;
        Player.current.airship.attackFill.SetBool("Pulse", false);
        Player.current.airship.defenseFill.SetBool("Pulse", false);

        // Destroy the instantiated copy of the cancel Option
        DestroyImmediate(cancelOption);
    }
#endregion
}
