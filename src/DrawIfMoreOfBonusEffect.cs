/*
 * Draws one card only when the owner has strictly more of the chosen bonus than of every other
 * bonus in the scene's bonus list. Otherwise it just continues the queue.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Draw If More Of Bonus", menuName = "Data/Effects/Draw If More Of Bonus")]
public class DrawIfMoreOfBonusEffect : OrderEffect
{
    public Bonus bonus;

    public override void OnPlayed()
    {
        int thisPlayerBonusCount = owner.GetBonusCount(bonus);

        // Bonuses are compared by name, so the chosen bonus is skipped. A tie also stops the draw,
        // for example 3 of the chosen bonus against 3 of another.
        foreach (Bonus otherBonus in Scene.data.bonusList.bonuses)
        {
            if (otherBonus.name == bonus.name)
            {
                continue;
            }

            if (owner.GetBonusCount(otherBonus) >= thisPlayerBonusCount)
            {
                GameState.ContinueQueue();
                return;
            }
        }

        // The drawn card is logged with a callback that shows it in the notification close-up.
        CardDisplay drawnCard = owner.owner.startingDeck.Draw();

        Player.current.Log(player.name + " drew a card for having the most " + bonus.name + " on a card effect", player, () => {
            drawnCard.notification.text = "Drawn by " + drawnCard.owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(drawnCard);
        });
        
        GameState.ContinueQueue();
    }
}
