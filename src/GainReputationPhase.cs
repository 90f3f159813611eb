/*
 * Gives every player repToGain reputation and waits. It then regenerates their bonus labels, and
 * after a second wait the master client moves to nextPhase, handing the turn to the phase owner.
 * Each client adds the reputation locally through AddSharedBonus, not through an RPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

[CreateAssetMenuAttribute(fileName="Gain Reputation Phase", menuName="Phases/Gain Reputation Phase")]
public class GainReputationPhase : Phase {

    public int repToGain = 1;

    private const float waitAfterChangingReputation = 1f;

    public Phase nextPhase;

    public override void StartPhase() {
        Prompt.DisplayTitle("Gaining Reputation");
        Prompt.DisplaySubtitle("");

        // Add reputation to everyone
        foreach (Player player in Scene.data.players) {
            player.AddSharedBonus(Scene.data.bonusList.reputationBonus.Index, repToGain);
        }

        Player.current.StartCoroutine(WaitAndThen(waitAfterChangingReputation, ChangeLabel));
    }

    private void ChangeLabel() {
        foreach (Player player in Scene.data.players) {
            player.RegenerateBonuses();
        }

        // Only the master client schedules the transition, so the phase switches once and not once
        // per client.
        if (PhotonNetwork.IsMasterClient) {
            GameState.StartCoroutine(WaitAndThen(waitAfterChangingReputation, MoveToNextPhase));
        }
    }

    private IEnumerator WaitAndThen(float time, System.Action action) {
        yield return new WaitForSeconds(waitAfterChangingReputation);
        action.Invoke();
    }

    private void MoveToNextPhase() {
        GameState.SwitchPhase(nextPhase, GameState.phaseOwner);
        GameState.SwitchTurn(GameState.phaseOwner);
    }

}
