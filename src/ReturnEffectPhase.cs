/*
 * Prompts the turn owner to return a played card to its owner's hand. StartTurn moves that
 * player's camera to the overview location and pulses both combatants' attack and defense fills,
 * while other clients only see a waiting message. EndPhase calls DisableFills on both airships, so
 * GameState.attacker and GameState.defender must still be set at that point.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Return Effect Phase", menuName = "Phases/Return Effect Phase")]
public class ReturnEffectPhase : Phase {
    public override void StartPhase() {
        Prompt.DisplayTitle("Return");
    }

    public override void StartTurn() {
        if (GameState.turnOwner == Player.current) {
            Scene.data.mainCamMovement.MoveTo(Player.current.airship.overviewCamLoc);
            Prompt.DisplaySubtitle("Return a card played to its owner's hand");
            GameState.attacker.airship.attackFill.SetBool("Pulse", true);
            GameState.attacker.airship.defenseFill.SetBool("Pulse", true);
            GameState.defender.airship.attackFill.SetBool("Pulse", true);
            GameState.defender.airship.defenseFill.SetBool("Pulse", true);
        } else {
            Prompt.DisplaySubtitle(GameState.turnOwner.name +
                                   " choosing a card to return to its owner's hand");
        }
    }

    public override void EndPhase() {
        GameState.attacker.airship.DisableFills();
        GameState.defender.airship.DisableFills();
    }
}
