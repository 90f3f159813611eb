/*
 * Ends the current combat. The opponent gains the listed bonuses. On the master client, the
 * attacker role passes to the player after the current attacker. If that wraps round to the
 * whole-turn owner, the game moves to the crystal-gaining phase. Otherwise the new attacker gets
 * the enemy-selection phase and the turn. A log entry with a callback shows the card in the
 * notification close-up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "End Combat Effect", menuName = "Data/Effects/End Combat Effect")]
public class EndCombatEffect : OrderEffect
{
    public Phase selectEnemiesPhase;
    public Phase gainCrystalsPhase;
    public List<BonusQuantityPair> opGainBonuses = new List<BonusQuantityPair>();

    public override void OnPlayed()
    {
        Player op = Scene.data.GetNextCombatant(player);

        foreach (BonusQuantityPair pair in opGainBonuses)
        {
            op.AddSharedBonus(pair.bonus.Index, pair.value);
        }
        // Bonuses are regenerated even when the list is empty.
        op.RegenerateBonuses();

        if (Photon.Pun.PhotonNetwork.IsMasterClient)
        {
            Player newAttacker = Scene.data.GetPlayerAfter(GameState.attacker);

            if (newAttacker == GameState.wholeTurnOwner)
            {
                GameState.SwitchPhase(gainCrystalsPhase, newAttacker);
            } else
            {
                GameState.SwitchPhase(selectEnemiesPhase, newAttacker);
                GameState.SwitchTurn(newAttacker);
            }
        }

        Player.current.Log(player.name + " ran away from combat with a card effect and gave " + op.name + " a victory point", player, () => {
            owner.notification.text = "Used by " + owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(owner);
        });
    }
}
