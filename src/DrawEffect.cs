/*
 * Draws a fixed number of cards from the owning player's starting deck, then continues the queue.
 * The static Draw coroutine is shared with other effects. It waits drawInterval before every draw,
 * so 3 cards take about 0.6 seconds before the optional callback runs.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Draw", menuName = "Data/Effects/Draw")]
public class DrawEffect : OrderEffect
{
    public const float drawInterval = 0.2f;
    public int quantity;

    public override void OnPlayed()
    {
        owner.StartCoroutine(Draw(owner.owner.startingDeck, quantity, () => {
            GameState.ContinueQueue();
        }));
    }

    public static System.Collections.IEnumerator Draw(DeckDisplay deck, int numCardsToDraw, System.Action callbackOnComplete = null)
    {
        for (int i = 0; i < numCardsToDraw; i++)
        {
            yield return new WaitForSeconds(drawInterval);
            deck.Draw();
        }

        if (callbackOnComplete != null)
        {
            callbackOnComplete();
        }
    }
}
