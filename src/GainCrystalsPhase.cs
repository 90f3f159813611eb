/*
 * Moves crystal bonuses earned in the previous phase into each player's shared bonuses, then lets
 * players discard hand cards for crystals. StartPhase records each hand size, collects the local
 * flagship's ExtraCrysOnDiscard options and shows the done option. DiscardCardForCrystal grants
 * crystals, moves the card to the discard deck through buffered RPCs, and marks a human player
 * done when their hand empties. The master client's Update switches phase once every player is
 * "done". EndPhase logs how many cards each player discarded.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnityEngine.Events;
using System.Linq;

[CreateAssetMenu(fileName = "Gain Crystals Phase", menuName = "Phases/Gain Crystals Phase")]
public class GainCrystalsPhase : Phase {

    // credits the player for gaining damaged in the previous phase
    // and discarging for crystals in this phase
    public Phase nextPhase;

    public ConditionalOption doneOption;

    /// <summary>
    /// Hand size per player at StartPhase; EndPhase subtracts the current size from it to get the
    /// number of cards discarded.
    /// </summary>
    private Dictionary<Player, int> crystalsDiscardedPerPlayer;

    public override void StartPhase()
    {
        crystalsDiscardedPerPlayer = new Dictionary<Player, int>();

        foreach (Player player in Scene.data.players)
        {
            player.beenAttackedThisTurn = false;

            Debug.Log("Transferring player crystals " + Time.time);
            TransferPlayerCrystalsFromList(player, player.attackBonuses);
            TransferPlayerCrystalsFromList(player, player.defenseBonuses);

            crystalsDiscardedPerPlayer.Add(player, player.hand.cards.Count);
        }

        GameState.attacker = null;
        GameState.defender = null;

        Prompt.DisplayTitle("Gain Crystals");
        Prompt.DisplaySubtitle("Discard cards in your hand for crystals");

        // With an empty hand the local player is marked done at once. Nothing below runs, so no
        // done option is created and no discard bonuses are collected.
        if (Player.current.hand.cards.Count == 0) {
            Done(null);
            return;
        }

        Player.current.hand.fanAnimator.SetBool("tuckAway", false);

        defaultZoom = Player.current.airship.mainCamLoc;
        Scene.data.mainCamMovement.MoveTo(defaultZoom);

        doneOption = Instantiate(doneOption);
        doneOption.onChosen.AddListener(Done);
        Scene.data.phaseOptionsDisplay.Display(doneOption);

        // Only ExtraCrysOnDiscard options are added, because the as-cast gives null for any other
        // option type.
        foreach (ConditionalOption option in Player.current.flagship.options) {
            ExtraCrysOnDiscard extraCrys = option as ExtraCrysOnDiscard;
            if (extraCrys) {
                _bonuses.Add(extraCrys);
            }
        }
        Debug.Log("When gaining crystals, there are " + _bonuses.Count + " extra crystals bonuses " + Time.time);
    }

    private void TransferPlayerCrystalsFromList(Player player, List<Bonus> list) {
        // Iterates backward because RemoveAt shifts later entries down. Bonuses are matched to the
        // crystals bonus by name, and the changed event fires even when nothing moved.
        for (int i = list.Count - 1; i > -1; i--) {
            Bonus bonus = list[i];
            if (bonus.name != Scene.data.bonusList.crystalsBonus.name) continue;

            list.RemoveAt(i);
            player.sharedBonuses.Add(bonus);
        }
        player.sharedBonusesChanged.Invoke();
    }

#region Public API

    private void Done(ConditionalOptionDisplay display) {
        Player.current.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "done");
        Scene.data.phaseOptionsDisplay.Dismiss(doneOption);
        Prompt.DisplaySubtitle("Waiting for other players to discard crystals");
    }

    public void DiscardCardForCrystal(Player discardingPlayer, CardDisplay card) {
        // Only the local player's discards use the flagship bonuses; any other discarding player
        // gets one crystal.
        int crystals = discardingPlayer == Player.current ? numCrystalsToGain : 1;
        Debug.Log("Discarding card for crystals with " + _bonuses.Count + " extra crystals bonuses, adding up to " + crystals + " extra crystals " + Time.time);
        card.owner.photonView.RPC(
            "AddSharedBonus",
            RpcTarget.AllBuffered,
            Scene.data.bonusList.crystalsBonus.Index,
            crystals
        );
        card.owner.photonView.RPC(
            "RegenerateBonuses",
            RpcTarget.AllBuffered
        );

        if (card.inHand) {
            card.inHand.photonView.RPC(
                "RemoveCard",
                RpcTarget.AllBuffered,
                card.photonView.ViewID
            );
        }
        card.owner.discardDeck.photonView.RPC(
            "AddCardToDeck",
            RpcTarget.AllBuffered,
            card.photonView.ViewID,
            card.owner.discardDeck.cards.Count
        );

        // The collected bonuses are cleared after the local player's first discard, so later
        // discards earn one crystal.
        if (discardingPlayer == Player.current) _bonuses = new List<ExtraCrysOnDiscard>();

        // If we're out of cards, automatically click the done button.
        if (discardingPlayer.hand.cards.Count == 0 && !(discardingPlayer is AIPlayer)) {
            Done(null);
        }
    }

    private List<ExtraCrysOnDiscard> _bonuses = new List<ExtraCrysOnDiscard>();
    /// <summary>
    /// One crystal plus the extraCrystals of every collected bonus. For example, bonuses of 1 and 2
    /// give 4, and an empty list gives 1.
    /// </summary>
    public int numCrystalsToGain {
        get {
            return 1 + _bonuses.Sum(x => x.extraCrystals);
        }
    }

#endregion

#region Lifecycle Methods

    public override void Update() {
        if (PhotonNetwork.IsMasterClient) {
            foreach (Player player in Scene.data.players) {
                if (player.TurnArguments != "done") return;
            }
            GameState.SwitchPhase(nextPhase, GameState.phaseOwner);
            // The turn goes to wholeTurnOwner, while the phase stays with phaseOwner.
            GameState.SwitchTurn(GameState.wholeTurnOwner);
        }
    }

#endregion

    public override void EndPhase()
    {
        Player.current.hand.DismissAllCloseups();
        for (int i = 0; i < Scene.data.players.Count; i++)
        {
            var player = Scene.data.players[i];

            // Example: 6 cards at StartPhase and 2 now logs 4 discarded. The player variable is
            // declared inside the loop, so each log callback zooms to its own player.
            Player.current.Log($"{player.name} discarded {crystalsDiscardedPerPlayer[player] - player.hand.cards.Count} cards for crystals.", player, () => {

                Scene.data.mainCamMovement.MoveTo(GetBestZoomForPlayer(player));
            });
        }
    }
}
