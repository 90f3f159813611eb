/*
 * Runs combat: the combatants take turns playing orders or passing until every combatant has
 * passed. Then the calculate-results phase begins with the attacker as owner. On the turn owner's
 * client, examining an order in hand adds a per-card play option through the close-up's examine
 * and dismiss events. Other clients drop those listeners and options. Playing or passing sets the
 * local player's buffered turn arguments, and AdvanceTurnAsNecessary reads them to choose the next
 * turn.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Photon.Pun;

[CreateAssetMenuAttribute(fileName="Play Orders Phase", menuName="Phases/Play Orders Phase")]
public class PlayOrdersPhase : Phase {

    public Phase calculateResultsPhase;
    public ConditionalOption passOption;
    public ConditionalOption playOption;

    /// <summary>
    /// When set, the next Pass is recorded as not passed and the flag resets, so it affects one
    /// pass only.
    /// </summary>
    public bool invalidatePass { get;set;}

    /// <summary>
    /// One instantiated play option per examined card, destroyed when that card is dismissed.
    /// </summary>
    private Dictionary<CardDisplay, ConditionalOption> _activePlayOptions = new Dictionary<CardDisplay, ConditionalOption>();

    public override void StartPhase() {
        Prompt.DisplayTitle("Combat");

        // We instantiate a copy of the option so that
        // each player has their own version of the pass option
        passOption = Instantiate(passOption);

        // The airships turn toward each other. The camera moves to the combat view when the
        // attacker finishes rotating, unless the market descent is being viewed.
        GameState.attacker.airship.rotTarget = GameState.defender.airship.airship.position;
        GameState.defender.airship.rotTarget = GameState.attacker.airship.airship.position;
        defaultZoom = GameState.attacker.airship.combatCamLoc;

        GameState.attacker.airship.onFinishedRotating = () => {
            if (!Scene.data.marketDescent.isBeingViewed)
                Scene.data.mainCamMovement.MoveTo(defaultZoom);
        };

        Player.current.hand.fanAnimator.SetBool("tuckAway", false);
        passOption.onChosen.AddListener(Pass);
    }

    public override void StartTurn() {
        Player.current.airship.DisableFills();

        if (GameState.turnOwner == Player.current) {
            Prompt.DisplaySubtitle("Play orders or pass");
            // With no cards the owner passes at once, and no pass option or card listeners are set
            // up; the fills below still pulse.
            if (Player.current.hand.cards.Count == 0) {
                Pass(null);
            }
            else {
                Scene.data.phaseOptionsDisplay.Display(passOption);
                Player.current.hand.cardCloseUp.examineEvent.AddListener(ExaminedCard);
                Player.current.hand.cardCloseUp.dismissEvent.AddListener(DismissedCard);
            }
            if (Player.current == GameState.attacker) {
                Player.current.airship.attackFill.SetBool("Pulse", true);
            }
            if (Player.current == GameState.defender) {
                Player.current.airship.defenseFill.SetBool("Pulse", true);
            }
        } else {
            Prompt.DisplaySubtitle("Waiting for " + GameState.turnOwner.name + " to play orders");
            Scene.data.phaseOptionsDisplay.Dismiss(passOption);
            Player.current.hand.cardCloseUp.examineEvent.RemoveListener(ExaminedCard);
            Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(DismissedCard);
            DismissPlayOptions();
        }
    }

    public override void EndTurn() {
        Player.current.airship.attackFill.SetBool("Pulse", false);
        Player.current.airship.defenseFill.SetBool("Pulse", false);
    }

#region Private Methods

    private void ExaminedCard(CloseUp closeUp, CardDisplay card) {
        OrderDisplay cardAsOrder = card as OrderDisplay;
        // A play option is offered only for the local player's unlocked orders in hand, and only
        // while the market descent is not being viewed.
        if (cardAsOrder &&
            cardAsOrder.photonView.IsMine &&
            cardAsOrder.inHand &&
            !cardAsOrder.locked &&
            !Scene.data.marketDescent.isBeingViewed)
        {
            ConditionalOption thisPlayOption = Instantiate(playOption);
            thisPlayOption.onChosen.AddListener((ConditionalOptionDisplay display) => {
                PlayOrder(card as OrderDisplay);
                DismissedCard(closeUp, card);
            });

            // A card must be dismissed before it is examined again, since Add rejects a duplicate
            // key.
            _activePlayOptions.Add(card, thisPlayOption);
            card.optionsDisplay.Display(thisPlayOption);
        }
    }


    private void DismissedCard(CloseUp closeUp, CardDisplay card) {
        // Removing the entry makes a later dismissal of the same card do nothing.
        if (card.photonView.IsMine &&
            card is OrderDisplay &&
            _activePlayOptions.ContainsKey(card)) {

            card.optionsDisplay.Dismiss(_activePlayOptions[card]);
            DestroyImmediate(_activePlayOptions[card]);
            _activePlayOptions.Remove(card);
        }
    }

    // Examined orders lose every option they were shown for this turn, Play among them.
    private void DismissPlayOptions() {
        // Iterates over a copy so the loop is not affected if dismissing changes examiningCards.
        foreach (CardDisplay card in new List<CardDisplay>(Player.current.hand.cardCloseUp.examiningCards)) {
            card.optionsDisplay.DismissAll();
            DismissedCard(null, card);
        }
    }

#endregion

#region Public API

    public void PlayOrder(OrderDisplay order) {
        // Locked orders are ignored with no other effect.
        if (order.locked) return;

        order.outline.Show(false);
        Player.current.hand.cardCloseUp.DismissCard(order);
        Scene.data.phaseOptionsDisplay.Dismiss(passOption);
        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(ExaminedCard);

        order.photonView.RPC("Play", RpcTarget.AllBuffered);
        // Clearing the arguments marks the player as not passed, so combat goes on after this
        // order.
        Player.current.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "");
    }

    private void Pass(ConditionalOptionDisplay display) {
        if (invalidatePass)
        {
            invalidatePass = false;
            Player.current.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "");
        }
        else
        {
            Player.current.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "pass");
        }

        AdvanceTurnAsNecessary(Player.current);
    }

#endregion

    public void AdvanceTurnAsNecessary(Player playerToAdvanceFrom)
    {
        // Example: if the attacker reads "pass" and the defender "", the turn goes to the
        // combatant after playerToAdvanceFrom. If both read "pass", or there are no combatants,
        // the results phase starts.
        foreach (Player player in Scene.data.gameState.combatants)
        {
            if (player.TurnArguments != "pass")
            {
                GameState.SwitchTurn(Scene.data.GetNextCombatant(playerToAdvanceFrom));
                return;
            }
        }

        GameState.SwitchPhase(calculateResultsPhase, GameState.attacker);
    }

    public override void EndPhase() {
        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(ExaminedCard);
        Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(DismissedCard);
        Scene.data.phaseOptionsDisplay.Dismiss(passOption);
        DestroyImmediate(passOption);
        DismissPlayOptions();
    }
}
