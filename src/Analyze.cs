/*
 * Static helpers that count a given bonus across a player's cards and turn that count into an
 * expected number in the defender's hand.
 */
using UnityEngine;

public class Analyze : MonoBehaviour
{
    //Based on a known bonus for a given player, get an estimate of how many cards in hand has that bonus value.

    public static int AmountOfBonusesInDeck(DeckDisplay deck, Bonus bonusToCompare)
    {
        int count = 0;

        foreach (CardDisplay card in deck.cards)
        {
            // Every card must be an OrderDisplay; any other type makes the cast null and the next
            // line throws.
            OrderDisplay orderDisplay = card as OrderDisplay;

            count += orderDisplay.GetBonusCount(bonusToCompare);
        }

        return count;
    }

    public static int AmountOfBonusesInHand(Player player, Bonus bonusToCompare)
    {
        int count = 0;

        foreach (CardDisplay card in player.hand.cards)
        {
            OrderDisplay orderDisplay = card as OrderDisplay;

            count += orderDisplay.GetBonusCount(bonusToCompare);
        }

        return count;
    }

    /// <summary>
    /// Treats deck plus hand as one pool and scales its bonus count by the defender's share of that
    /// pool. For example, 6 bonuses over 20 deck cards and 5 hand cards, with a 5-card defender
    /// hand, gives 6 × 5/25 = 1.2.
    /// </summary>
    public static float AmountOfBonusesLikelyInHand(Player player, Bonus bonusToCompare)
    {
        //the number of bonuses in current player's deck...
        int bonusesIndeck = AmountOfBonusesInDeck(player.startingDeck, bonusToCompare) + AmountOfBonusesInHand(player, bonusToCompare);

        //divided by the number of cards they have in deck
        //and the number of cards they have in hand, which are no longer in deck.
        int totalCards = player.startingDeck.cards.Count + player.hand.cards.Count;

        //times by probability that those other cards in our hand are a part of their hand and not current hand
        //based on difference in hand card count.
        float handChance = (float)Scene.data.gameState.defender.hand.cards.Count / (float)totalCards;

        // The float casts above stop the share from collapsing to zero under integer division.
        return bonusesIndeck * handChance;
    }
}
