/*
 * An order card: a card with three upgrade slots whose bonuses and effects count once the order
 * is played into its owner's attack or defense deck. Market cards are orders too; buying one
 * copies its upgrade into a slot of one of the buyer's orders.
 */
using Photon.Pun;
using UnityEngine;

public class OrderDisplay : CardDisplay
{
    // Indexed by OrderCard.Slot: Top, Middle, Bottom.
    public Slot[] slots = new Slot[3];

    // Locked orders can't be played, bought or upgraded. Local to each client.
    public bool locked { get; set; }

    private DeckDisplay _draggedFrom;

    protected override void OnLoadCard()
    {
        OrderCard orderCard = (OrderCard)Card;

        for (int i = 0; i < orderCard.upgrades.Count && i < orderCard.slots.Count; i++)
        {
            if (orderCard.upgrades[i] != null)
            {
                slots[(int)orderCard.slots[i]].InstallUpgrade(orderCard.upgrades[i], this);
            }
        }
    }

    public int UpgradeSlotIndex
    {
        get
        {
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i].upgrade)
                    return i;
            }

            return -1;
        }
    }

    public Upgrade FirstUpgrade
    {
        get
        {
            int index = UpgradeSlotIndex;

            if (index == -1)
                return null;

            return slots[index].upgrade;
        }
    }

    // Crystals for the upgrade this card sells at the market.
    public int Cost
    {
        get
        {
            if (FirstUpgrade == null)
                return 0;

            return FirstUpgrade.cost;
        }
    }

    public int Discount
    {
        get
        {
            int discount = 0;

            foreach (Slot slot in slots)
            {
                if (slot.upgrade && slot.upgrade.effect is PurchaseDiscountEffect)
                    discount += ((PurchaseDiscountEffect)slot.upgrade.effect).discount;
            }

            return discount;
        }
    }

    // The slot holding CraftCard's preview, which is the only slot it outlines.
    public Slot SelectedSlot
    {
        get
        {
            foreach (Slot slot in slots)
            {
                if (slot.outline && slot.outline.showing)
                    return slot;
            }

            return null;
        }
    }

    public int GetBonusCount(Bonus bonus)
    {
        int count = 0;

        foreach (Slot slot in slots)
        {
            if (slot.upgrade == null)
                continue;

            foreach (Bonus slotBonus in slot.upgrade.bonuses)
            {
                if (slotBonus && slotBonus.name == bonus.name)
                    count++;
            }
        }

        return count;
    }

    // Runs on every client: the order goes into its owner's combat deck and its effects queue.
    [PunRPC]
    public void Play()
    {
        if (inHand)
            inHand.RemoveCard(this);

        DeckDisplay deck = owner == Scene.data.gameState.attacker ? owner.attackDeck : owner.defenseDeck;
        deck.AddCardToDeck(photonView.ViewID, deck.cards.Count);

        owner.RegenerateBonuses();

        Player.current.Log(owner.name + " played " + name, owner, () => {
            notification.text = "Played by " + owner.name;
            Player.current.hand.notificationCloseUp.ExamineCard(this);
        });

        foreach (Slot slot in slots)
        {
            if (slot.upgrade && slot.upgrade.effect)
                Scene.data.gameState.AddEffectToQueue(slot.upgrade.effect);
        }

        // The effects continue the queue themselves; once it is empty the turn passes on.
        Scene.data.gameState.ContinueQueue();
    }

    // Runs on every client: copies the market card's upgrade into this order and returns the
    // market card to the bottom of the market deck.
    [PunRPC]
    public void InstallUpgrade(int marketCardViewId)
    {
        OrderDisplay marketCard = PhotonView.Find(marketCardViewId).GetComponent<OrderDisplay>();

        slots[marketCard.UpgradeSlotIndex].InstallUpgrade(marketCard.FirstUpgrade, this);
        owner.RegenerateBonuses();

        Market market = Scene.data.market;
        market.RemoveCard(marketCardViewId);
        market.deck.AddCardToDeck(marketCardViewId, 0);
    }

    #region Input

    public override void DragStart(Vector2 screenPt, Vector3 worldPt)
    {
        _draggedFrom = CanStartDrag() ? inDeck : null;

        base.DragStart(screenPt, worldPt);
    }

    public override void DragEnd(Vector2 screenPt, Vector3 worldPt, GameObject releasingOver)
    {
        base.DragEnd(screenPt, worldPt, releasingOver);

        // An order lifted off a deck is drawn into its owner's hand.
        if (_draggedFrom && !inDeck && !inHand && owner == Player.current)
        {
            owner.hand.photonView.RPC("RPC_InsertCard", RpcTarget.All, photonView.ViewID, owner.hand.cards.Count);
        }

        _draggedFrom = null;
    }

    #endregion
}
