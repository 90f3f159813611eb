/*
 * Holds the RPC handlers that carry out card effects on every client, plus a shared coroutine that
 * moves cards between decks. Effects pick the affected cards on one client and pass their Photon
 * view ids here. Each handler resolves those ids with PhotonView.Find, moves the cards between
 * decks and hands, and refreshes bonuses. Most handlers then continue the game queue. Every client
 * runs the same handler with the same ids, so their boards change the same way.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class EffectsCoordinator : MonoBehaviourPun {

    [PunRPC]
    public void DiscardForDiscard(int viewId1, int viewId2) {
        Discard(viewId1);
        Discard(viewId2);
    }

    [PunRPC]
    public void Discard(int viewId) {
        // Takes the card out of whichever deck or hand holds it and appends it after the last card
        // of its owner's discard deck. It then refreshes the owner's bonuses. Unlike the other
        // handlers here, it does not continue the queue.
        CardDisplay card = PhotonView.Find(viewId).GetComponent<CardDisplay>();
        if (card.inDeck) card.inDeck.RemoveCardFromDeck(viewId);
        if (card.inHand) card.inHand.RemoveCard(card);
        card.owner.discardDeck.AddCardToDeck(viewId, card.owner.discardDeck.cards.Count);
        card.owner.RegenerateBonuses();
    }

    [PunRPC]
    public void DiscardRandom(int viewId, int discardingPlayerId, int discardedPlayerId)
    {
        Player player = Scene.data.GetPlayerByViewId(discardingPlayerId);
        Player playerToDiscardFrom = Scene.data.GetPlayerByViewId(discardedPlayerId);
        CardDisplay cardToDiscard = PhotonView.Find(viewId).GetComponent<CardDisplay>();

        Player.current.Log(player.name + " discarded a random card from the hand of " + playerToDiscardFrom.name, player, () => {
            cardToDiscard.notification.text = "Discarded by " + player.name;
            Player.current.hand.notificationCloseUp.ExamineCard(cardToDiscard);
        });

        Discard(viewId);
        Scene.data.gameState.ContinueQueue();
    }

    [PunRPC]
    public void DiscardToDrawCards(System.Object viewIdArrayObj) {
        StartCoroutine(DiscardThenDrawCardsOverTime((int[])viewIdArrayObj));
    }

    /// <summary>
    /// Each card is closed in the close-up, taken from its owner's hand and added to the discard
    /// deck, with drawInterval between cards. Then the first card's owner draws as many cards as
    /// were discarded. For 3 ids, that means 3 discards about 0.2 seconds apart, then 3 draws, then
    /// the queue continues.
    /// </summary>
    private System.Collections.IEnumerator DiscardThenDrawCardsOverTime(int[] idArray) {
        // With no ids, playerToDraw would stay null, so the queue continues at once.
        if (idArray.Length == 0) { Scene.data.gameState.ContinueQueue(); yield break; }
        Player playerToDraw = null;
        foreach (int viewId in idArray) {
            CardDisplay card = PhotonView.Find(viewId).GetComponent<CardDisplay>();

            card.owner.hand.cardCloseUp.DismissCard(card);
            card.owner.hand.RemoveCard(card);
            card.owner.discardDeck.AddCardToDeck(viewId, card.owner.discardDeck.cards.Count);

            if (playerToDraw == null) {
                playerToDraw = card.owner;
            }
            yield return new WaitForSeconds(DrawEffect.drawInterval);
        }

        StartCoroutine(DrawEffect.Draw(playerToDraw.startingDeck, idArray.Length, () =>
        {
            Scene.data.gameState.ContinueQueue();
        }));

        Player.current.Log(playerToDraw.name + " discarded " + idArray.Length + " cards to draw " + idArray.Length + " cards", playerToDraw, () =>
        {
            Scene.data.mainCamMovement.MoveTo(Scene.data.gameState.currentPhase.GetBestZoomForPlayer(playerToDraw));
        });
    }

    [PunRPC]
    public void ReturnCard(int viewId, int playerId)
    {
        // Moves an order from its deck to index 0 of its owner's hand and runs OnDiscarded on each
        // slot upgrade's effect, which releases locks such as LockDrawEffect's. It then locks the
        // card, refreshes bonuses and continues the queue.
        OrderDisplay cardToReturn = PhotonView.Find(viewId).GetComponent<OrderDisplay>();
        Player player = Scene.data.GetPlayerByViewId(playerId);
        
        print("Removing card " + cardToReturn.name + " from deck " + cardToReturn.inDeck.name + " " + Time.time);

        Player.current.Log(player.name + " returned a card to the hand of " + cardToReturn.owner.name + " using a card effect", player, () => {
            if (cardToReturn.owner == Player.current)
            {
                cardToReturn.notification.text = "Returned by " + player.name;
                Player.current.hand.notificationCloseUp.ExamineCard(cardToReturn);
            }
        });

        cardToReturn.inDeck.RemoveCardFromDeck(viewId);
        cardToReturn.owner.hand.InsertCardBase(cardToReturn, 0);
        foreach (Slot slot in cardToReturn.slots)
            if (slot.upgrade && slot.upgrade.effect) slot.upgrade.effect.OnDiscarded();
        cardToReturn.locked = true;
        cardToReturn.owner.RegenerateBonuses();

        Scene.data.gameState.ContinueQueue();
    }

    [PunRPC]
    public void SetOrderToDiscard(int viewId)
    {
        (Scene.data.gameState.currentPhase as DiscardEffectPhase).orderPlayed = PhotonView.Find(viewId).GetComponent<OrderDisplay>();
    }

    /// <summary>
    /// Walks fromDeck backwards from its last card, so removing a card never shifts cards not yet
    /// visited. Cards in exceptions stay put, and a null list moves every card. The coroutine waits
    /// moveRate after each move and runs the callback once at the end, even if nothing moved.
    /// </summary>
    public static System.Collections.IEnumerator MoveCardsFromOneDeckToAnother(DeckDisplay fromDeck, DeckDisplay toDeck, List<CardDisplay> exceptions, float moveRate, System.Action callbackOnComplete = null)
    {
        if (fromDeck.cards.Count > 0) {
            for (int i = fromDeck.cards.Count - 1; i > -1; i--) {
                if (exceptions == null || !exceptions.Contains(fromDeck.cards[i])) {
                    PhotonView cardView = fromDeck.cards[i].photonView;
                    fromDeck.RemoveCardFromDeck(cardView.ViewID);

                    Debug.Log("Removing card from deck with " + fromDeck.cards.Count + " entries and putting on top of discard deck with " + toDeck.cards.Count + " entries");

                    toDeck.AddCardToDeck(cardView.ViewID, fromDeck.owner.discardDeck.cards.Count);

                    yield return new WaitForSeconds(moveRate);
                }
            }
        }

        if (callbackOnComplete != null)
        {
            callbackOnComplete();
        }
    }

}
