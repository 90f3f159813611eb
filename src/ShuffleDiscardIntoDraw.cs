/*
 * Moves every card from the player's discard deck into their starting deck, 0.1 seconds apart,
 * then shuffles that deck and continues the queue. The log entry is written right away, before the
 * move finishes, with a callback that zooms the camera to the player.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Shuffle Discard Into Draw Effect", menuName = "Data/Effects/Shuffle Discard Into Draw Effect")]
public class ShuffleDiscardIntoDraw : OrderEffect
{
    private const float deckDiscardRate = 0.1f;

    public override void OnPlayed()
    {
        System.Action onDiscardComplete = () =>
        {
            player.startingDeck.Shuffle();
            GameState.ContinueQueue();
        };

        owner.StartCoroutine(EffectsCoordinator.MoveCardsFromOneDeckToAnother(player.discardDeck, player.startingDeck, null, deckDiscardRate, onDiscardComplete));

        Player.current.Log(player.name + " used a card effect to shuffle their discard deck into their orders deck", player, () => {
            Scene.data.mainCamMovement.MoveTo(GameState.currentPhase.GetBestZoomForPlayer(player));
        });
    }
}
