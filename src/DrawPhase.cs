/*
 * Brings every player's hand to exactly eight cards, then waits for everyone. Draw starts one
 * PlayerDraw coroutine per player. Each coroutine trims extra cards into the discard deck or draws
 * from the starting deck, one card per drawInterval. Update shows how many cards are still needed
 * and marks the local player "done" once the hand is full. On the master client, Update switches
 * to nextPhase when all players are done, and EndPhase clears the markers locally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

[CreateAssetMenuAttribute(fileName="Draw Phase", menuName="Phases/Draw Phase")]
public class DrawPhase : Phase {

    public float drawInterval = 0.05f;
    public const int handStartingSize = 8;

    public Phase nextPhase;

    /// <summary>
    /// Counts the local player's hand only, whichever player a coroutine is drawing for.
    /// </summary>
    private int NumCardsInHand {
        get {
            return Player.current.hand.cards.Count;
        }
    }

    public override void StartPhase() {
        Prompt.DisplayTitle("Draw");
        Debug.Log("Moving cam to airship position owned by player with id " + Player.current.photonView.ViewID + " and world pos of " + Player.current.airship.orderCamLoc.position);
        defaultZoom = Player.current.airship.orderCamLoc;
        Scene.data.mainCamMovement.MoveTo(defaultZoom);

        Draw();
    }

    public override void Update() {
        if (NumCardsInHand == 0) {
            Prompt.DisplaySubtitle("Draw up to " + handStartingSize + " cards");
        } else if (NumCardsInHand < handStartingSize) {
            Prompt.DisplaySubtitle("Draw " + (handStartingSize - NumCardsInHand) + " more cards");
        }

        // Indicate that we're done drawing
        if (Player.current.hand.cards.Count == handStartingSize) {
            Prompt.DisplaySubtitle("Waiting for other players to draw their cards");
            // Update runs every frame, so this check keeps the buffered RPC from being sent again
            // on every frame after the hand is full.
            if (Player.current.TurnArguments != "done") {
                Player.current.photonView.RPC("SetArgs", RpcTarget.AllBuffered, "done");
            }
        }

        // Check to see if we're done with the phase
        if (PhotonNetwork.IsMasterClient)
        {
            foreach (Player player in Scene.data.players)
            {
                if (player.TurnArguments != "done")
                {
                    return;
                }
            }

            GameState.SwitchPhase(nextPhase, GameState.phaseOwner);
        }
    }

    // Initialization
    private void Draw() {
        foreach (Player player in Scene.data.players) {
            GameState.StartCoroutine(PlayerDraw(player));
        }
    }

    private IEnumerator PlayerDraw(Player player) {
        // If we have too many, push to discard pile
        while (player.hand.cards.Count > handStartingSize) {
            CardDisplay card = player.hand.cards[0];
            player.hand.RemoveCard(card.photonView.ViewID);
            player.discardDeck.AddCardToDeck(card.photonView.ViewID, player.discardDeck.cards.Count);
            yield return new WaitForSeconds(drawInterval);
        }

        while (player.hand.cards.Count < handStartingSize) {
            player.startingDeck.Draw();
            yield return new WaitForSeconds(drawInterval);
        }
    }

    public override void EndPhase() {
        foreach (Player player in Scene.data.players) {
            // Cleared directly on this client for every player, so the next phase does not see
            // stale "done" values.
            player.Local_SetTurnOrderArguments("");
        }
    }
}
