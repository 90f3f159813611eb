/*
 * Resolves one attack between GameState.attacker and GameState.defender and shows the outcome.
 * Accuracy is summed from the attacker's shared, attack, speed and temporary bonuses, and agility
 * from the defender's shared, defense, speed and temporary bonuses. On a hit, damage is power
 * minus shields: positive damage lowers the defender's hull and earns reputation, and the results
 * UI tweens are given their end values. Every player must acknowledge the results. The master
 * client then passes the attack to the next player in order, or moves to nextPhase when that next
 * player is the whole-turn owner. EndPhase stops the fill pulses, regenerates bonuses, clears
 * attacker and defender, and unlocks every card in hand.
 */
using System.Linq;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Calculate Results Phase", menuName = "Phases/Calculate Results Phase")]
public class CalculateResultsPhase : Phase {
    private const string hitText = "HIT";
    private const string missText = "MISS";

    public CalculateResultsUI resultsUiPrefab;
    private CalculateResultsUI _resultsUi;
    public Phase nextPhase;
    public Phase selectEnemiesPhase;

    public Bonus accBonus;
    public Bonus agBonus;
    public Bonus powerBonus;
    public Bonus shieldBonus;
    public Bonus hullBonus;
    public Bonus repBonus;

    public override void StartPhase() {
        Prompt.DisplayTitle("Combat Results");
        Prompt.DisplaySubtitle("");
        Player.current.hand.DismissAllCloseups();
        _resultsUi = Instantiate(resultsUiPrefab);
        _resultsUi.transform.SetParent(Scene.data.mainCanvas.transform, false);
        _resultsUi.confirmButton.onClick.AddListener(ResultsAcknowledged);
        _resultsUi.attackerName.text = GameState.attacker.name;
        _resultsUi.defenderName.text = GameState.defender.name;
        _resultsUi.attackerIcon.texture = GameState.attacker.flagship.flagshipCard.back.GetTexture("Texture2D_486B4208");
        _resultsUi.defenderIcon.texture = GameState.defender.flagship.flagshipCard.back.GetTexture("Texture2D_486B4208");

        // calculate accuracy and agility
        var accuracy = GameState.attacker.GetBonusCount(accBonus,
            GameState.attacker.sharedBonuses.Concat(GameState.attacker.attackBonuses)
                .Concat(GameState.attacker.speedBonuses).Concat(GameState.attacker.tempBonuses));

        // Agility draws on defense bonuses where accuracy draws on attack bonuses, and both sides
        // also include shared, speed and temporary bonuses.
        var agility = GameState.defender.GetBonusCount(agBonus,
            GameState.defender.sharedBonuses.Concat(GameState.defender.defenseBonuses)
                .Concat(GameState.defender.speedBonuses).Concat(GameState.defender.tempBonuses));
        _resultsUi.accTween.end = accuracy;
        _resultsUi.agTween.end = agility;
        Debug.Log("Attacker accuracy = " + accuracy + ", def agility = " + agility + " " + Time.time);

        // accuracy defaults to hit unless agility is greater
        if (accuracy >= agility) {
            // count attack damage, shields, and breachthrough damage
            var attackDamage = GameState.attacker.GetBonusCount(powerBonus,
                GameState.attacker.sharedBonuses.Concat(GameState.attacker.attackBonuses)
                    .Concat(GameState.attacker.speedBonuses).Concat(GameState.attacker.tempBonuses));

            // Shields use the same defender bonus sources as agility.
            var shields = GameState.defender.GetBonusCount(shieldBonus,
                GameState.defender.sharedBonuses.Concat(GameState.defender.defenseBonuses)
                    .Concat(GameState.defender.speedBonuses).Concat(GameState.defender.tempBonuses));

            // Damage can be zero or negative when shields match or exceed power. Only a positive
            // value changes hull or adds breach reputation.
            var dmg = attackDamage - shields;
            _resultsUi.fireTween.end = attackDamage;
            _resultsUi.shieldTween.end = shields;
            _resultsUi.hitResultLabel.text = hitText;
            _resultsUi.hitResultLabel.color = Color.red;
            // Any hit earns 1 reputation, even when shields absorb everything.
            GameState.attacker.AddSharedBonus(repBonus.Index, 1);
            _resultsUi.row3.SetActive(true);
            var repText = GameState.attacker.name + " earns 1 reputation for landing a hit on " +
                          GameState.defender.name;
            Debug.Log("Hit!  Attacker power = " + attackDamage + ", def shield = " + shields + ", delta = " + dmg +
                      " " + Time.time);
            if (dmg > 0) {
                // Example: power 5 against shields 3 gives dmg 2, so hull drops by 2 and the
                // attacker gains 1 + 2 = 3 reputation.
                GameState.defender.AddSharedBonus(hullBonus.Index, -dmg);
                Debug.Log("Reduced defender " + GameState.defender.photonView.ViewID + " hull by " + -dmg);
                GameState.attacker.AddSharedBonus(repBonus.Index, dmg);
                repText += ", plus " + dmg + " for breaching their shields";
                // Hull is counted again across all the defender's bonuses after the reduction, and
                // the knockout bonus of 3 applies only when positive damage leaves it at 0 or
                // below.
                if (GameState.defender.GetBonusCount(Scene.data.bonusList.hullBonus,
                        GameState.defender.AllBonuses) <= 0) {
                    Debug.Log(GameState.attacker.name + " eliminated " + GameState.defender.name);
                    GameState.attacker.AddSharedBonus(repBonus.Index, 3);
                    repText += ", plus " + 3 + " for knocking them out of the sky";
                }
            }

            repText += "!";
            _resultsUi.reputationLabel.text = repText;
            // Damage shown is never positive: dmg -2 displays 0, and dmg 2 displays -2.
            _resultsUi.dmgTween.end = -Mathf.Max(dmg, 0);
        } else {
            _resultsUi.hitResultLabel.text = missText;
            _resultsUi.hitResultLabel.color = Color.green;
        }

        _resultsUi.PlayFirstRow();
        // Both airships' rotation targets are reset to zero once results are shown.
        GameState.attacker.airship.rotTarget = Vector3.zero;
        GameState.defender.airship.rotTarget = Vector3.zero;
    }

    private void ResultsAcknowledged() {
        Player.current.photonView.RPC("SetArgs", RpcTarget.All, "done");
        _resultsUi.Dismiss();
    }

    public override void Update() {
        if (Player.current.TurnArguments != "done") Prompt.DisplaySubtitle("Acknowledge results when ready");
        else Prompt.DisplaySubtitle("Waiting for other players to acknowledge results");

        if (PhotonNetwork.IsMasterClient) {
            foreach (var player in Scene.data.players) {
                if (player.TurnArguments != "done") return;
            }

            // Example with order A, B, C and whole-turn owner A: after C attacks the next player
            // is A, so nextPhase starts; after A attacks, B gets the select-enemies phase and the
            // turn.
            var newAttacker = Scene.data.GetPlayerAfter(GameState.attacker);
            if (newAttacker == GameState.wholeTurnOwner) {
                GameState.SwitchPhase(nextPhase, newAttacker);
            } else {
                GameState.SwitchPhase(selectEnemiesPhase, newAttacker);
                GameState.SwitchTurn(newAttacker);
            }
        }
    }

    public override void StartTurn() { }

    public override void EndPhase() {
        foreach (var player in Scene.data.players) {
            player.airship.attackFill.SetBool("Pulse", false);
            player.airship.defenseFill.SetBool("Pulse", false);
            player.RegenerateBonuses();
        }

        GameState.attacker = null;
        GameState.defender = null;

        // Unlocks every card in every player's hand, treating each one as an OrderDisplay.
        foreach (var order in Scene.data.players.SelectMany(p => p.hand.cards)) {
            (order as OrderDisplay).locked = false;
        }
    }
}
