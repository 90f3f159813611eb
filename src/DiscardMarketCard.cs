/*
 * Lets the local player, on their turns in a BuyReplaceOrdersPhase, replace a card in a market
 * column by paying crystals, up to uses times between cleanups (-1 means unlimited). The price is
 * the absolute value of bonusModifier plus the unspent ReplaceUpgradeDiscount amounts, which are
 * gathered from the player's flagship options when a GainCrystalsPhase ends. Choosing the option
 * sends that signed sum as a shared bonus, regenerates bonuses, replaces the market card on all
 * clients and uses up each discount once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Pun;

[CreateAssetMenu(fileName = "Discard Market Card", menuName = "Data/Options/DiscardMarketCard")]
public class DiscardMarketCard : ConditionalOption
{
    public int uses = -1;
    public Bonus bonus;
    public int bonusModifier;

    private List<ReplaceUpgradeDiscount> _discounts = new List<ReplaceUpgradeDiscount>();

    private int _used;
    /// <summary>
    /// Counts only discounts with uses left: discounts of 1 (used 0 of 1) and 2 (used 1 of 1) sum
    /// to 1.
    /// </summary>
    private int discountSum => _discounts.Sum(x => x.used < x.maxUses ? x.discount : 0);

    public override void InitializeInstance()
    {
        Scene.data.gameState.startedPhaseEvent.AddListener(PhaseStarted);
        Scene.data.gameState.endedPhaseEvent.AddListener(PhaseEnded);
    }

    public override void OnChosen(ConditionalOptionDisplay display)
    {
        base.OnChosen(display);
        _used++;

        CardDisplay card = display.owner.owner;

        Player.current.hand.cardCloseUp.DismissCard(card);
        // discountSum is read here, before the loop below raises each used count, so this
        // replacement gets the discount it advertised.
        Player.current.photonView.RPC("AddSharedBonus", RpcTarget.All, Scene.data.GetBonusIndex(bonus), bonusModifier + discountSum);

        Player.current.photonView.RPC("RegenerateBonuses", RpcTarget.All);
        Scene.data.market.photonView.RPC("ReplaceCard", RpcTarget.All, card.photonView.ViewID);

        Debug.Log($"Applying replacement discount of {discountSum} from {_discounts.Count} discounters {Time.time}");

        // Every collected discount is charged a use, including ones already at maxUses, which stay
        // excluded from discountSum.
        foreach (var replace in _discounts)
        {
            replace.used++;
        }
    }

    private void PhaseStarted(Phase phase)
    {
        if (phase is CleanupPhase)
        {
            _used = 0;

            foreach (var replace in _discounts)
            {
                replace.used = 0;
            }
        }

        if (phase is BuyReplaceOrdersPhase)
        {
            Scene.data.gameState.startedTurnEvent.AddListener(TurnStarted);
            Scene.data.gameState.endedTurnEvent.AddListener(TurnEnded);
            
            Debug.Log($"Replacement discounts add up to {discountSum} from {_discounts.Count} discounters {Time.time}");
        }
    }

    private void TurnStarted(Player turnOwner)
    {
        if (turnOwner == Player.current)
        {
            Player.current.hand.cardCloseUp.examineEvent.AddListener(CardExamined);
            Player.current.hand.cardCloseUp.dismissEvent.AddListener(CardDismissed);
        }
    }

    private void CardExamined(CloseUp closeUp, CardDisplay card)
    {
        if (locked) { return; }

        if (uses == -1 || _used < uses)
        {
            if (card.InMarketColumn)
            {
                // With bonusModifier -3 and discountSum 1 the sum is -2, so the label shows 2
                // crystals and OnChosen sends -2 to AddSharedBonus.
                int crystalCost = Mathf.Abs(bonusModifier + discountSum);

                if (crystalCost <= Player.current.CrystalCount)
                {
                    displayText = "Replace card for " + crystalCost + " crystal";
                    card.optionsDisplay.Display(this);
                }
            }
        }
    }

    private void CardDismissed(CloseUp closeUp, CardDisplay card)
    {
        card.optionsDisplay.Dismiss(this);
    }

    private void TurnEnded(Player turnOwner)
    {
        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
        Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
    }

    private void PhaseEnded(Phase phase)
    {
        if (phase is GainCrystalsPhase)
        {
            // Rebuilt from scratch each time a GainCrystalsPhase ends, so the list matches the
            // flagship's current options.
            _discounts = new List<ReplaceUpgradeDiscount>();

            foreach (ConditionalOption option in Player.current.flagship.options)
            {
                ReplaceUpgradeDiscount discount = option as ReplaceUpgradeDiscount;

                if (discount)
                {
                    _discounts.Add(discount);
                }
            }
        }

        // Reached for every ending phase, so the turn and close-up listeners last only within one
        // BuyReplaceOrdersPhase.
        Scene.data.gameState.startedTurnEvent.RemoveListener(TurnStarted);
        Scene.data.gameState.endedTurnEvent.RemoveListener(TurnEnded);

        Player.current.hand.cardCloseUp.examineEvent.RemoveListener(CardExamined);
        Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(CardDismissed);
    }
}
