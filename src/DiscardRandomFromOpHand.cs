/*
 * Discards a random card from the opponent's hand. Only the master client picks the card and sends
 * its view id by RPC, so every client discards the same card.
 */
using System;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Discard Random Card From Enemy Hand", menuName = "Data/Effects/Discard Random Card From Enemy Hand")]
public class DiscardRandomFromOpHand : OrderEffect
{
    public override void OnPlayed()
    {
        // When discarding is locked or the opposing hand is empty, the base OnPlayed just
        // continues the queue.
        if (player.lockedDiscard || Scene.data.GetNextCombatant(player).hand.cards.Count == 0)
        {
            base.OnPlayed();
            return;
        }

        Player op = Scene.data.GetNextCombatant(player);

        if (PhotonNetwork.IsMasterClient)
        {
            // Range with int arguments excludes the upper bound, so 4 cards give an index from 0
            // to 3.
            CardDisplay cardToDiscard = op.hand.cards[UnityEngine.Random.Range(0, op.hand.cards.Count)];
            Scene.data.cardEffects.photonView.RPC("DiscardRandom", RpcTarget.All, cardToDiscard.photonView.ViewID, player.photonView.ViewID, op.photonView.ViewID);
        }
    }
}
