/*
 * Stops the opponent from discarding by setting their lockedDiscard flag, then continues the
 * queue. The opponent is whichever of attacker and defender is not this card's player. When this
 * order is discarded, the flag is cleared only if it is still set, and the stored opponent is
 * forgotten.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Prevent Discard", menuName = "Data/Effects/Prevent Discard")]
public class LockDiscardEffect : OrderEffect
{
    private DeckDisplay _lockedDeck;
    private Player opponent;

    public override void OnPlayed()
    {
        opponent = Scene.data.gameState.defender == owner.owner ? Scene.data.gameState.attacker : Scene.data.gameState.defender;
        opponent.lockedDiscard = true;

        Player.current.Log(player.name + " used a card effect to prevent " + opponent.name + " from discarding cards in this volley", player, () => {
            owner.notification.text = "Used by " + owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(owner);
        });

        GameState.ContinueQueue();
    }

    public override void OnDiscarded()
    {
        if (opponent && opponent.lockedDiscard)
        {
            opponent.lockedDiscard = false;
            opponent = null;
        }
    }
}
