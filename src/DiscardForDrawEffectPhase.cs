/*
 * Lets the turn owner pick any number of cards from their hand in the close-up and swap them for
 * new draws. StartTurn saves the close-up's examine limit, sets it to -1, and shows a freshly
 * instantiated discard option. Choosing that option sends the view IDs of the selected cards that
 * are still in hand to all clients via DiscardToDrawCards. EndPhase restores the saved limit on
 * the turn owner's client only.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Discard For Draw Effect Phase", menuName = "Phases/Discard For Draw Effect Phase")]
public class DiscardForDrawEffectPhase : Phase {
    public ConditionalOption discardOption;
    private int origCloseUpSize;

    public override void StartPhase() {
        Prompt.DisplayTitle("Discard and Draw");
    }

    public override void StartTurn() {
        if (GameState.turnOwner == Player.current) {
            Prompt.DisplaySubtitle("Choose a number of cards from your hand to replace");
            origCloseUpSize = Player.current.hand.cardCloseUp.maxToExamine;
            // The original value is saved just above so that EndPhase can put it back.
            Player.current.hand.cardCloseUp.maxToExamine = -1;
            discardOption = Instantiate(discardOption);
            discardOption.onChosen.AddListener(DiscardSelectedCards);
            // The copy is initialised after its listener is attached and before it is displayed.
            discardOption.InitializeInstance();
            Scene.data.phaseOptionsDisplay.Display(discardOption);
        } else {
            Prompt.DisplaySubtitle(GameState.turnOwner.name + " choosing cards to replace from their hand");
            Scene.data.phaseOptionsDisplay.Dismiss(discardOption);
        }
    }

    public void DiscardSelectedCards(ConditionalOptionDisplay display) {
        Scene.data.phaseOptionsDisplay.Dismiss(discardOption);
        var cardIDs = new List<int>();
        // Examined cards that are not in the player's hand are skipped, so an empty selection
        // sends an empty array.
        foreach (var card in Player.current.hand.cardCloseUp.examiningCards) {
            if (Player.current.hand.cards.Contains(card)) cardIDs.Add(card.photonView.ViewID);
        }

        Scene.data.cardEffects.photonView.RPC("DiscardToDrawCards", RpcTarget.All, cardIDs.ToArray());
    }

    public override void EndPhase() {
        if (GameState.turnOwner == Player.current) {
            Player.current.hand.cardCloseUp.maxToExamine = origCloseUpSize;
        }
    }
}
