/*
 * Lets the turn owner discard the card they just played (orderPlayed) in order to discard another
 * card in play, or skip by pressing cancel. StartTurn shows the cancel option and pulses the
 * attacker's and defender's attack and defense fills, so both GameState.attacker and
 * GameState.defender must be set. DiscardCard closes both close-ups, optionally grants reputation,
 * and tells all clients to perform the discard. It then reuses the cancel path to dismiss the
 * option and continue the queue, and logs a notification that shows both cards. EndPhase stops the
 * four pulses.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Discard Effect Phase", menuName = "Phases/Discard Effect Phase")]
public class DiscardEffectPhase : Phase {
    public ConditionalOption cancelOption;
    /// <summary>
    /// A value of 0 skips the reputation RPC entirely.
    /// </summary>
    public int reputationToGain = 0;
    /// <summary>
    /// Must be assigned before DiscardCard runs, which reads its owner and view ID.
    /// </summary>
    [HideInInspector] public CardDisplay orderPlayed;

    public override void StartPhase() {
        Prompt.DisplayTitle("Discard");
        cancelOption = Instantiate(cancelOption);
        cancelOption.onChosen.AddListener(ClickedCancelButton);
    }

    public override void StartTurn() {
        if (GameState.turnOwner == Player.current) {
            Scene.data.mainCamMovement.MoveTo(Player.current.airship.overviewCamLoc);
            Prompt.DisplaySubtitle("Discard the card you just played to discard another card in play, or continue");
            Scene.data.phaseOptionsDisplay.Display(cancelOption);
            GameState.attacker.airship.attackFill.SetBool("Pulse", true);
            GameState.attacker.airship.defenseFill.SetBool("Pulse", true);
            GameState.defender.airship.attackFill.SetBool("Pulse", true);
            GameState.defender.airship.defenseFill.SetBool("Pulse", true);
        } else {
            Prompt.DisplaySubtitle(GameState.turnOwner.name +
                                   " choosing a card to discard from opponent offense or defense deck");
            Scene.data.phaseOptionsDisplay.Dismiss(cancelOption);
        }
    }

    public void DiscardCard(CardDisplay discardedCard) {
        Player.current.hand.cardCloseUp.DismissCard(discardedCard);
        Player.current.hand.deckCloseUp.DismissCard(discardedCard);
        // The reputation goes to the owner of the played card, on every client.
        if (reputationToGain != 0)
            orderPlayed.owner.photonView.RPC("AddSharedBonus", RpcTarget.All, Scene.data.bonusList.reputationBonus.Index, reputationToGain);
        Scene.data.cardEffects.photonView.RPC("DiscardForDiscard", RpcTarget.All,
            discardedCard.photonView.ViewID, orderPlayed.photonView.ViewID);
        // Passing null is accepted because the cancel handler ignores its display argument. It
        // dismisses the option and sends ContinueQueue to all clients.
        ClickedCancelButton(null);
        Player.current.Log(orderPlayed.owner.name + " discarded a card to discard a different card in play.",
            orderPlayed.owner, () => {
                orderPlayed.notification.text = "Discarded by " + orderPlayed.owner.name;
                discardedCard.notification.text = "Owned by " + discardedCard.owner.name + ", discarded by " +
                                                  orderPlayed.owner.name;
                Player.current.hand.notificationCloseUp.ExamineCard(orderPlayed);
                Player.current.hand.notificationCloseUp.ExamineCard(discardedCard);
            });
    }

    private void ClickedCancelButton(ConditionalOptionDisplay display) {
        Scene.data.phaseOptionsDisplay.Dismiss(cancelOption);
        GameState.photonView.RPC("ContinueQueue", RpcTarget.All);
    }

    public override void EndPhase() {
        GameState.attacker.airship.attackFill.SetBool("Pulse", false);
        GameState.attacker.airship.defenseFill.SetBool("Pulse", false);
        GameState.defender.airship.attackFill.SetBool("Pulse", false);
        GameState.defender.airship.defenseFill.SetBool("Pulse", false);
    }
}
