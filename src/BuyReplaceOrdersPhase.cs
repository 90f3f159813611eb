/*
 * Lets each player in turn lower their airship to the market, buy or replace orders, and then
 * press finish. StartPhase makes a runtime copy of the finish option. StartTurn moves the turn
 * owner's camera and waits for the camera to arrive, then waits for the market elevator to be down
 * before showing the finish option and market options. Finishing regenerates the market and raises
 * the airship, and when the elevator stops, AdvancePhase marks the player "done". It then passes
 * the turn on, or switches to nextPhase once every player is done. EndPhase clears the pending
 * callbacks and destroys the copied option.
 */
using System;
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Buy or Replace Orders Phase", menuName = "Phases/Buy or Replace Orders Phase")]
public class BuyReplaceOrdersPhase : Phase {
    public Phase nextPhase;
    public ConditionalOption finishOption;

    public override void StartPhase() {
        Prompt.DisplayTitle("Purchase");
        finishOption = Instantiate(finishOption);
        finishOption.onChosen.AddListener(ClickedFinishButton);
    }

    public override void StartTurn() {
        Debug.Log("Starting purchase phase for player " + GameState.turnOwner);

        if (GameState.turnOwner == Player.current) {
            Prompt.DisplaySubtitle("Buy or replace orders from the market");
            defaultZoom = Player.current.airship.purchaseCamLoc;
            Scene.data.mainCamMovement.MoveTo(defaultZoom);
            // The purchase camera location is stored both as this phase's default zoom and as the
            // current phase's override zoom.
            Scene.data.gameState.currentPhase.overrideZoom = Player.current.airship.purchaseCamLoc;
            Scene.data.marketDescent.descendAnimator.SetBool("Visible", false);
            // The handler is added with += so it runs when the camera reaches the target. If the
            // elevator is already down the finish option appears at once; otherwise the camera is
            // loaded onto the elevator and all clients are told to lower the airship.
            Scene.data.mainCamMovement.onFinished += () => {
                Debug.Log("Finished moving camera to target and now market elevator is descended? " +
                          Player.current.airship.marketElevator.descended);
                if (Player.current.airship.marketElevator.descended) {
                    Scene.data.phaseOptionsDisplay.Display(finishOption);
                } else {
                    Player.current.airship.marketElevator.Load(Scene.data.mainCamera.transform);
                    Player.current.photonView.RPC("LowerToMarket", RpcTarget.All);
                    // Assignment replaces any earlier elevator callback, so only this one runs
                    // when lowering ends.
                    Player.current.airship.marketElevator.onFinishedMoving = () => {
                        Debug.Log("Trying to display finish option " + finishOption.name);
                        Scene.data.phaseOptionsDisplay.Display(finishOption);
                        Scene.data.market.ShowMarketOptions();
                    };
                }
            };
        } else {
            Prompt.DisplaySubtitle("Waiting for player " + GameState.turnOwner.name + " to purchase cards");
            Scene.data.phaseOptionsDisplay.Dismiss(finishOption);
            // On other clients, the turn owner's airship is lowered locally without a callback
            // when this client does not own that player's view.
            if (!GameState.turnOwner.photonView.IsMine) GameState.turnOwner.airship.LowerToMarket(null);
        }
    }

    public override void EndTurn() {
        if (GameState.turnOwner == Player.current) {
            Debug.Log("Hiding market options");
            Scene.data.market.HideMarketOptions();
        }
    }

    public void AdvancePhase(Player playerToAdvanceFrom) {
        Debug.Log("Advancing past purchase phase from player " + playerToAdvanceFrom.photonView.ViewID);
        // Puts the camera back under the scene camera pivot and the airship pivot back under its
        // airship before the turn moves on.
        Scene.data.mainCamera.transform.SetParent(Scene.data.cameraPivot);
        playerToAdvanceFrom.airship.pivot.SetParent(playerToAdvanceFrom.airship.transform);
        // PUN runs an RpcTarget.All call on the sender immediately, so this player's "done" is
        // already counted in the loop below.
        playerToAdvanceFrom.photonView.RPC("SetArgs", RpcTarget.All, "done");

        var playersDone = 0;
        Debug.Log("Checking to see how many players out of " + Scene.data.players.Count +
                  " are done purchasing items... " + Time.time);
        foreach (var p in Scene.data.players) {
            if (p.TurnArguments == "done") {
                playersDone++;
                Debug.Log("Player " + p.photonView.ViewID + " is done, so that makes " + playersDone +
                          " players " + Time.time);
            }
        }

        // With 3 players and 2 done the turn goes to the next player; with all 3 done the phase
        // switches and the advancing player keeps the turn.
        if (playersDone == Scene.data.players.Count) {
            Debug.Log("All players are finished, so advancing to bid stage " + Time.time);
            GameState.SwitchPhase(nextPhase, playerToAdvanceFrom);
            GameState.SwitchTurn(playerToAdvanceFrom);
        } else {
            Debug.Log("Not all players are done, so switching turns " + Time.time);
            GameState.SwitchTurn(Scene.data.GetPlayerAfter(playerToAdvanceFrom));
        }
    }

    private void ClickedFinishButton(ConditionalOptionDisplay display) {
        Debug.Log("Player " + Player.current.photonView.ViewID + " clicked finish button");
        Scene.data.market.photonView.RPC("Regenerate", RpcTarget.All);
        Player.current.photonView.RPC("RaiseFromMarket", RpcTarget.All);
        Player.current.hand.DismissAllCloseups();
        Scene.data.market.HideMarketOptions();
        // AdvancePhase is deferred until the raising movement finishes, and the market descent
        // indicator is shown again at that point.
        Player.current.airship.marketElevator.onFinishedMoving = () => {
            Debug.Log(Player.current.name + " finished raising from market");
            Scene.data.marketDescent.descendAnimator.SetBool("Visible", true);
            AdvancePhase(Player.current);
        };
    }

    public override void EndPhase() {
        // Clearing both callbacks stops stale lambdas from this phase firing after it ends.
        Scene.data.mainCamMovement.onFinished = null;
        Player.current.airship.marketElevator.onFinishedMoving = null;
        Scene.data.phaseOptionsDisplay.Dismiss(finishOption);
        Scene.data.market.HideMarketOptions();
        // The second argument permits destroying the instantiated option object.
        DestroyImmediate(finishOption, true);
    }
}
