/*
 * Runs the bidding round in which each player offers crystals to become the active player next
 * turn. StartPhase resets every player's per-phase purchase flag and discard lock, shows the bid
 * UI and a done option, and subscribes BidComplete to the UI's completion event. When a bid
 * completes, every client is told via RPC to deduct the crystals and to record the bid as that
 * player's turn arguments. Update treats an empty argument string as "no bid yet", and only the
 * master client switches to calculateResultsPhase once all players have a non-empty value.
 */
using Photon.Pun;
using UnityEngine;

/**
 * A phase in which players place bids for the opportunity
 * to be first in player order in the following round.
 */
[CreateAssetMenu(fileName = "Bid Phase", menuName = "Phases/Bid Phase")]
public class BidPhase : Phase {
    public Phase calculateResultsPhase;
    public BidUI bidUIPrefab;
    [HideInInspector] public BidUI _ui;
    public ConditionalOption doneOption;

    public override void StartPhase() {
        GameState.ClearArgs();
        foreach (var player in Scene.data.players) {
            player.purchasedThisPhase = false;
            player.ForceUnlockDiscard();
        }

        Prompt.DisplayTitle("Bid");
        _ui = Instantiate(bidUIPrefab);
        _ui.transform.SetParent(Scene.data.mainCanvas.transform, false);
        _ui.onCompleteBid += BidComplete;
        // The field is replaced by a runtime copy, so the listener below goes on the copy rather
        // than on the asset.
        doneOption = Instantiate(doneOption);
        doneOption.onChosen.AddListener(DoneOptionPressed);
        Scene.data.phaseOptionsDisplay.Display(doneOption);
    }

    private void DoneOptionPressed(ConditionalOptionDisplay display) {
        // Hands off to the bid UI, and BidComplete is subscribed to that UI's onCompleteBid event.
        _ui.CompleteBid();
        Scene.data.phaseOptionsDisplay.Dismiss(doneOption);
    }

    public void BidComplete(int bidAmount, Player player) {
        int discounts = 0;
        // Only options that cast to BidDiscount pass the Unity truthiness check, and their
        // discounts are summed.
        foreach (var option in player.flagship.options) {
            var discount = option as BidDiscount;
            if (discount) discounts += discount.discount;
        }

        // The crystal change is clamped so it is never positive: a bid of 5 with discounts of 2
        // adds -3, and a bid of 1 with discounts of 3 adds 0.
        player.photonView.RPC("AddSharedBonus", RpcTarget.All,
            Scene.data.bonusList.crystalsBonus.Index,
            Mathf.Min(-bidAmount + discounts, 0));
        // The bid is stored as a string so the next phase can parse it from TurnArguments.
        player.photonView.RPC("SetArgs", RpcTarget.All, bidAmount.ToString());
        Debug.Log("Player " + player.name + " bid " + bidAmount + " which means its tturn arguments are " +
                  player.TurnArguments);
    }

    public override void Update() {
        if (Player.current.TurnArguments == "") {
            Prompt.DisplaySubtitle("How many crystals will you bid to be the active player next turn?");
        } else {
            Prompt.DisplaySubtitle("Waiting for other players to bid");
        }

        // Update runs every frame, and only the master client may trigger the phase switch,
        // leaving the moment the first player without a bid is found.
        if (PhotonNetwork.IsMasterClient) {
            // wait to switch phases until all players have submitted their bids
            foreach (var player in Scene.data.players) {
                if (player.TurnArguments == "") return;
            }

            Debug.Log(
                $"Bid phase switching to {calculateResultsPhase.name} with owner {GameState.phaseOwner.photonView.ViewID}");
            GameState.SwitchPhase(calculateResultsPhase, GameState.phaseOwner);
        }
    }
}
