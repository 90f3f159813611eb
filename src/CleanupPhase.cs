/*
 * Runs the end-of-round cleanup as a chain of camera moves and coroutines. StartPhase clears each
 * player's temporary bonuses. After the camera reaches the purchase view, ShiftMarket shifts the
 * market down and waits for all clients. After the next camera move, DiscardCards moves each
 * player's attack and defense decks into their discard deck. Clients keep in step through buffered
 * SetArgs markers, and only the master client switches to the draw phase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Photon.Pun;

[CreateAssetMenu(fileName = "Cleanup Phase", menuName = "Phases/Cleanup Phase")]
public class CleanupPhase : Phase {

    /// <summary>
    /// Passed to MoveCardsFromOneDeckToAnother for both the attack and the defense deck moves.
    /// </summary>
    public const float deckDiscardRate = 0.1f;
    public Phase drawPhase;

    public override void StartPhase() {
        Prompt.DisplayTitle("Cleanup");

        // Start of new turn
        foreach (Player player in Scene.data.players)
        {
            // Temporary bonuses last one turn, so each player's list starts empty before the
            // labels are rebuilt from the airship counters and shared bonuses.
            player.tempBonuses = new List<Bonus>();
            player.RegenerateSpecificLabels(player.airship.attackCounters.Concat(player.airship.defenseCounters), player.sharedBonuses);
        }

        Scene.data.market.discardedRowColThisTurn = false;

        defaultZoom = Player.current.airship.purchaseCamLoc;
        Scene.data.mainCamMovement.MoveTo(defaultZoom);
        // Assigning replaces any earlier onFinished handler, so only the market shift runs when
        // this camera move ends.
        Scene.data.mainCamMovement.onFinished = () => {
            GameState.StartCoroutine(ShiftMarket());
        };
    }

    private IEnumerator ShiftMarket() {
        Prompt.DisplaySubtitle("Discarding the bottom row of the market");

        Scene.data.market.ShiftDown();

        // Tell others I'm done discarding
        foreach (Player player in Scene.data.players) {
            if (player.photonView.IsMine) {
                // Each client announces only for players whose PhotonView it owns; AllBuffered
                // also delivers the marker to clients that join later.
                player.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "done");
            }
        }

        // Polls once per frame until every player reads "done", including values set by other
        // clients' RPCs.
        while (!AllPlayersHaveArgs("done")) {
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        Prompt.DisplaySubtitle("Discarding all orders played this round");

        defaultZoom = Player.current.airship.mainCamLoc;
        Scene.data.mainCamMovement.MoveTo(defaultZoom);
        Scene.data.mainCamMovement.onFinished = () => {
            GameState.StartCoroutine(DiscardCards());
        };
    }

    private IEnumerator DiscardCards() {
        Prompt.DisplaySubtitle("Discarding all orders played this round");

        defaultZoom = Player.current.airship.mainCamLoc;
        Scene.data.mainCamMovement.MoveTo(defaultZoom);

        foreach (Player player in Scene.data.players) {
            // Each yield waits for the nested move to finish, so a player's attack deck is emptied
            // before the defense deck, one player at a time.
            yield return GameState.StartCoroutine(EffectsCoordinator.MoveCardsFromOneDeckToAnother(
                player.attackDeck,
                player.discardDeck,
                null,
                deckDiscardRate,
                null
            ));
            yield return GameState.StartCoroutine(EffectsCoordinator.MoveCardsFromOneDeckToAnother(
                player.defenseDeck,
                player.discardDeck,
                null,
                deckDiscardRate,
                null
            ));
            player.RegenerateBonuses();
        }

        // Move to next phase
        foreach (Player player in Scene.data.players)
        {
            if (player.photonView.IsMine)
            {
                // A marker different from "done" keeps the barrier below from passing on values
                // left over from the market shift.
                player.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "finished");
            }
        }

        if (PhotonNetwork.IsMasterClient)
        {
            while (!AllPlayersHaveArgs("finished"))
            {
                yield return null;
            }

            GameState.SwitchPhase(drawPhase, GameState.phaseOwner);
            GameState.SwitchTurn(GameState.turnOwner);
        }
    }

    /// <summary>
    /// True only when every player's TurnArguments equals args exactly; with no players it is true.
    /// </summary>
    private bool AllPlayersHaveArgs(string args) {
        foreach (Player player in Scene.data.players) {
            if (player.TurnArguments != args)
            {
                return false;
            }
        }
        return true;
    }

}
