/*
 * Lets the turn owner discard this order from hand during the play-orders phase, in exchange for
 * bonuses for themselves and for their opponent. On setup it clones the discard option and listens
 * to the hand's card close-up. Examining the owning card then shows the option, and dismissing the
 * card hides it. Choosing the option runs OnDiscarded, which sends RPCs to every client to add the
 * bonuses and move the card to the discard deck, then logs the discard and continues the game
 * queue. Validate gates both showing the option and acting on it.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Discard For Bonus Effect", menuName = "Data/Effects/Discard For Bonus Effect")]
public class DiscardForBonusEffect : OrderEffect
{   
    public ConditionalOption discardOption;
    public List<BonusQuantityPair> gainBonusesOnDiscard = new List<BonusQuantityPair>();
    public List<BonusQuantityPair> opGainBonusesOnDiscard = new List<BonusQuantityPair>();

    public override void InitializeInstance(OrderDisplay order)
    {
        base.InitializeInstance(order);

        // An order with no owning player has no hand to listen to, so setup stops here.
        if (player == null)
        {
            return;
        }

        // Each effect gets its own clone of the option, so the OnDiscarded listener sits on this
        // copy and not on the shared asset.
        discardOption = Instantiate(discardOption);
        discardOption.onChosen.AddListener(OnDiscarded);
        discardOption.InitializeInstance();

        player.hand.cardCloseUp.examineEvent.AddListener(ExaminedCard);
        player.hand.cardCloseUp.dismissEvent.AddListener(DismissedCard);
    }

    void ExaminedCard(CloseUp closeUp, CardDisplay card)
    {
        if (!Validate(card as OrderDisplay))
        {
            return;
        }

        card.optionsDisplay.Display(discardOption);
    }

    void DismissedCard(CloseUp closeUp, CardDisplay card)
    {
        if (!Validate(card as OrderDisplay))
        {
            return;
        }

        card.optionsDisplay.Dismiss(discardOption);
    }

    /// <summary>
    /// True only when all of these hold: the card is this effect's owner, the phase is the
    /// play-orders phase, it is the player's turn, the card is in the player's own hand, their
    /// discarding isn't locked, and the phase's pass option is currently displayed.
    /// </summary>
    bool Validate(OrderDisplay card)
    {
        if (card == null)
        {
            return false;
        }

        if (card != owner)
        {
            return false;
        }

        if (!(GameState.currentPhase is PlayOrdersPhase))
        {
            return false;
        }

        if (GameState.turnOwner != player)
        {
            return false;
        }

        if (card.inHand != player.hand)
        {
            return false;
        }

        if (player.lockedDiscard)
        {
            return false;
        }

        if (!Scene.data.phaseOptionsDisplay._displaying.Exists(d => d.option == ((PlayOrdersPhase)GameState.currentPhase).passOption))
        {
            return false;
        }

        return true;
    }

    void OnDiscarded(ConditionalOptionDisplay discardedFromDisplay)
    {
        // Checks the same gate again before acting, so a choice made after the conditions changed
        // does nothing.
        if (!Validate(owner))
        {
            return;
        }

        owner.inHand.cardCloseUp.DismissCard(owner);

        foreach(BonusQuantityPair pair in gainBonusesOnDiscard)
        {
            player.photonView.RPC("AddSharedBonus", RpcTarget.All, pair.bonus.Index, pair.value);
        }
        // Bonuses are regenerated once, after all additions, and only when at least one bonus was
        // added.
        if (gainBonusesOnDiscard.Count > 0)
        {
            player.photonView.RPC("RegenerateBonuses", RpcTarget.All);
        }

        Player op = Scene.data.GetNextCombatant(player);

        foreach(BonusQuantityPair pair in opGainBonusesOnDiscard)
        {
            op.photonView.RPC("AddSharedBonus", RpcTarget.All, pair.bonus.Index, pair.value);
        }
        if (opGainBonusesOnDiscard.Count > 0)
        {
            op.photonView.RPC("RegenerateBonuses", RpcTarget.All);
        }

        if (owner.inHand != null)
        {
            owner.inHand.photonView.RPC("RemoveCard", RpcTarget.All, owner.photonView.ViewID);
        }

        // Inserting at an index equal to the discard deck's count places the card after every card
        // already there. With 5 cards it goes in at index 5.
        owner.owner.discardDeck.photonView.RPC("AddCardToDeck", RpcTarget.All, owner.photonView.ViewID, owner.owner.discardDeck.cards.Count);

        Player.current.Log(owner.owner.name + " discarded a card for a bonus effect.", owner.owner, () => {
            owner.notification.text = "Discarded using card effect by " + owner.owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(owner);
        });

        GameState.ContinueQueue();
    }
}
