using System.Collections.Generic;
using Photon.Pun;
using TMPro;
using UnityEngine;

[CreateAssetMenu(fileName = "Calculate Bid Phase", menuName = "Phases/Calculate Bid Phase")]
public class CalculateBidPhase : Phase {
    private const string winningPlayerSuffix = " starts next turn!";
    public Phase cleanupPhase;
    public CalculateBidUI calcBidUIPrefab;
    private Player _highestBidder;

    public override void StartPhase() {
        Prompt.DisplayTitle("Bid Results");
        var ui = Instantiate(calcBidUIPrefab);
        ui.transform.SetParent(Scene.data.mainCanvas.transform, false);
        ui.acknowledgedEvent += AcknowledgedCalculations;
        var highestBid = 0;
        foreach (var player in Scene.data.players) {
            Debug.Log("Bid phase parsing turn arguments from player " + player.name + ": " + player.TurnArguments);
            var bid = int.Parse(player.TurnArguments);
            if (bid > highestBid) highestBid = bid;
            ui.AddEntry(player, bid);
        }

        // some logic here for resolving ties:
        // since all players are player 1, the first in turn order, then a tie should be broken by the player who goes last this pahse
        // i.e. they should get the first turn of the next round, so they will have already played.

        if (highestBid == 0) {
            // no player bid at all, no tie, first player order goes to one after the fake firstplayertoken bid
            _highestBidder = Scene.data.GetPlayerAfter(GameState.wholeTurnOwner);
        } else {
            // get all players who bid highest amount
            var players = new List<Player>();
            foreach (var entry in ui.entries) {
                if (entry.bid == highestBid) players.Add(entry.player);
            }

            if (players.Count == 1) {
                // one obvious winner, no tie
                _highestBidder = players[0];
            }

            if (players.Count > 1) {
                // break tie, remove the player who bid this round
                players.Remove(GameState.wholeTurnOwner);
                var minOrder = Scene.data.players.Count;
                var afterOrder = (GameState.wholeTurnOwner.Order + 1) % minOrder;
                foreach (var p in players) {
                    // of the tied players, the winner is the first in order from afterOrder on, wrapping around
                    if ((p.Order - afterOrder + Scene.data.players.Count) % Scene.data.players.Count < minOrder) {
                        _highestBidder = p;
                        minOrder = (p.Order - afterOrder + Scene.data.players.Count) % Scene.data.players.Count;
                    }
                }
            }
        }

        ui.resultLabel.text = _highestBidder.name + winningPlayerSuffix;
        GameState.wholeTurnOwner = _highestBidder;
        Scene.data.SetPhaseOrderFromPlayer(_highestBidder);
        foreach (var p in Scene.data.players) {
            p.RegenerateBonuses();
        }
    }

    private void AcknowledgedCalculations() {
        Player.current.photonView.RPC("SetArgs", RpcTarget.All, "done");
    }

    public override void Update() {
        if (Player.current.TurnArguments != "done") Prompt.DisplaySubtitle("Acknowledge results when ready");
        else Prompt.DisplaySubtitle("Waiting for other players to acknowledge results");

        if (PhotonNetwork.IsMasterClient) {
            foreach (var player in Scene.data.players) {
                if (player.TurnArguments != "done") return;
            }

            GameState.SwitchPhase(cleanupPhase, _highestBidder);
            GameState.SwitchTurn(_highestBidder);
        }
    }
}
