/*
 * Static helpers the AI uses to shop at the market. They count empty upgrade slots across the
 * player's attack and defense decks, keep the market cards that are affordable and carry an
 * upgrade for a slot index that still has a gap, list the deck cards that can take a chosen
 * upgrade, and carry out the purchase over RPCs. Slot counts live in a three-entry array indexed
 * like each card's slots array.
 */
using Photon.Pun;
using System.Collections.Generic;
using UnityEngine;

namespace AI {
  public class BuyFromMarketUtility {
    public static List<OrderDisplay> GetAvailableMarketCardsForPlayer(Player player, int[] availSlots) {
      var buyableCards = new List<OrderDisplay>();

      var playerCrystals = player.CrystalCount;
      // List cards that the player can afford
      foreach(var column in Scene.data.market.columns) {
        foreach(var card in column.cards) {
          if(card != null) {
            var orderCard = card as OrderDisplay;
            // The discount is recomputed for each card and is zero once the player has purchased
            // this phase; cost 5, discount 2 and 3 crystals counts as affordable.
            if(orderCard.Cost - GetDiscountForPlayer(player) <= playerCrystals) {
              buyableCards.Add(orderCard);
            }
          }
        }
      }

      // List cards with upgrades that the AI can install
      var installableCards = new List<OrderDisplay>();
      foreach(var buyableCard in buyableCards) {
        for(var i = 0; i < buyableCard.slots.Length; i++) {
          if(buyableCard.slots[i].upgrade != null) {
            // A card qualifies when any of its filled upgrade slots matches an index with at least
            // one gap in the player's decks; the break keeps a card from being added twice.
            if(availSlots[i] > 0) {
              installableCards.Add(buyableCard);
              break;
            }
          }
        }
      }

      return installableCards;
    }

    public static int GetDiscountForPlayer(Player player) {
      var discount = 0;
      if(player.purchasedThisPhase) {
        Debug.Log("Player " + player + " has already purchased this phase so there is no discount");
        return discount;
      }
      else {
        Debug.Log("Player " + player + " has not yet purchased this phase so looking through discounts");
      }

      // Adds up every PurchaseDiscount option on the flagship, so options of 1 and 2 give a
      // discount of 3.
      foreach(var option in player.flagship.options) {
        var discountOption = option as PurchaseDiscount;
        if(discountOption) {
          Debug.Log("Player " + player + " has a discount of " + discountOption.discount + ", leading to a total discount of " + discount);
          discount += discountOption.discount;
        }
      }

      return discount;
    }

    public static int[] GetAvailUpgradeSlotsForPlayer(Player player) {
      // One array is shared by both deck scans, which increment it in place and hand it back.
      var availSlots = new int[] { 0, 0, 0 };

      availSlots = GetAvailUpgradeSlotsInDeck(availSlots, player.attackDeck);
      availSlots = GetAvailUpgradeSlotsInDeck(availSlots, player.defenseDeck);

      return availSlots;
    }

    static int[] GetAvailUpgradeSlotsInDeck(int[] availSlots, DeckDisplay deck) {
      foreach(var card in deck.cards) {
        var orderCard = card as OrderDisplay;
        for(var i = 0; i < orderCard.slots.Length; i++) {
          if(orderCard.slots[i].upgrade == null)
            availSlots[i]++;
        }
      }

      return availSlots;
    }

    static List<OrderDisplay> GetCardsThatHaveGapAtIndex(int upgradeIndex, DeckDisplay deck) {
      var cardsWithGap = new List<OrderDisplay>();

      foreach(var card in deck.cards) {
        var orderCard = card as OrderDisplay;
        // Only cards whose slot at the upgrade's index is empty can receive that upgrade.
        if(orderCard.slots[upgradeIndex].upgrade == null) {
          cardsWithGap.Add(orderCard);
        }
      }

      return cardsWithGap;
    }

    public static void BuyCardFromMarketForPlayer(OrderDisplay cardToUpgrade, OrderDisplay cardToPurchase, Player player) {
      var totalDiscount = 0;
      // The phase discount applies only to the first purchase of a phase; the upgraded card's own
      // Discount is added either way.
      if(!player.purchasedThisPhase)
        totalDiscount = GetDiscountForPlayer(player);
      totalDiscount += cardToUpgrade.Discount;

      // Clamped at zero so discounts never pay the player: cost 4 with discounts 3 and 2 costs 0.
      var purchaseCost = Mathf.Max(cardToPurchase.Cost - totalDiscount, 0);

      // Crystals are spent by adding a negative crystals bonus on all clients; bonuses are
      // regenerated before the upgrade is installed from the bought card's view ID.
      player.photonView.RPC("AddSharedBonus", RpcTarget.All, Scene.data.bonusList.crystalsBonus.Index, -purchaseCost);
      player.photonView.RPC("RegenerateBonuses", RpcTarget.All);
      cardToUpgrade.photonView.RPC("InstallUpgrade", RpcTarget.All, cardToPurchase.photonView.ViewID);

      // Set after paying, so later buys in this phase get no phase discount.
      player.purchasedThisPhase = true;
    }

    public static List<OrderDisplay> CardsThatCanBeUpgradedForPlayer(OrderDisplay upgrade, Player player) {

      var index = upgrade.UpgradeSlotIndex;
      var cardsThatCanBeUpgraded = new List<OrderDisplay>();
      cardsThatCanBeUpgraded.AddRange(GetCardsThatHaveGapAtIndex(index, player.attackDeck));
      cardsThatCanBeUpgraded.AddRange(GetCardsThatHaveGapAtIndex(index, player.defenseDeck));

      return cardsThatCanBeUpgraded;
    }
  } // BuyFromMarketUtility
}
