/*
 * Locks the opponent's starting deck when played and unlocks it when this order is discarded. The
 * opponent is whichever of attacker and defender is not this card's player. The locked deck is
 * kept in a field, so the unlock reaches the same deck.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Prevent Draw", menuName = "Data/Effects/Prevent Draw")]
public class LockDrawEffect : OrderEffect
{
    private DeckDisplay _lockedDeck;

    public override void OnPlayed()
    {
        _lockedDeck = Scene.data.gameState.defender == owner.owner ? Scene.data.gameState.attacker.startingDeck : Scene.data.gameState.defender.startingDeck;
        _lockedDeck.Lock(true);

        Player.current.Log(player.name + " used a card effect to prevent " + _lockedDeck.owner.name + " from drawing cards in this volley", player, () => {
            owner.notification.text = "Used by " + owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(owner);
        });

        GameState.ContinueQueue();
    }

    public override void OnDiscarded()
    {
        if (_lockedDeck)
        {
            _lockedDeck.Lock(false);
        }
    }
}
