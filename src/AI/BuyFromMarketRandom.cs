using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Random Buy", menuName = "AI/Actions/Random Buy")]
  public class BuyFromMarketRandom : AIAction {

    public float chanceToBuyMore;
    const float buyMoreDelay = 1f;

    public AIAction passAction;

    public override void InitializeInstance(AIPlayer initializer, Decision decision) {
      base.InitializeInstance(initializer, decision);
      passAction = Instantiate(passAction);
      passAction.InitializeInstance(initializer, decision);
    } // InitializeInstance

    public override void Execute() {
      player.photonView.RPC("LowerToMarket", RpcTarget.All);
      player.airship.marketElevator.onFinishedMoving = BuyCard;
    }

    IEnumerator WaitAndBuy(float delay) {
      yield return new WaitForSeconds(delay);
      BuyCard();

    }

    void BuyCard() {
      // First we calculate if any cards they can buy to replace with any upgrade they can use
      var availSlots = BuyFromMarketUtility.GetAvailUpgradeSlotsForPlayer(player);
      var installableCards = BuyFromMarketUtility.GetAvailableMarketCardsForPlayer(player, availSlots);

      Debug.Log("AI found " + installableCards.Count + " cards in the market that count as affordable " + Time.time);

      // Select one randomly
      if(installableCards.Count > 0) {
        var orderToUpgrade = installableCards[Random.Range(0, installableCards.Count)];

        // Next we see the cards that have a gap for that particular upgrade type
        var cardsThatCanBeUpgraded = BuyFromMarketUtility.CardsThatCanBeUpgradedForPlayer(orderToUpgrade, player);

        Debug.Log("AI found that " + cardsThatCanBeUpgraded.Count + " of these cards can be upgraded with the upgrade it chose, which is in slot " + orderToUpgrade.UpgradeSlotIndex + " " + Time.time);

        // Now we take any one of those and replace it
        if(cardsThatCanBeUpgraded.Count > 0) {
          var upgradeSubject = cardsThatCanBeUpgraded[Random.Range(0, cardsThatCanBeUpgraded.Count)];

          if(upgradeSubject == null) {
            Debug.Log("No card to upgrade! " + Time.time);
          }
          Debug.Log("AI choosing to upgrade " + upgradeSubject.name + " with " + orderToUpgrade.name + " from the marketplace " + Time.time);

          BuyFromMarketUtility.BuyCardFromMarketForPlayer(upgradeSubject, orderToUpgrade, player);

          // Attempt to buy another one randomly
          if(Random.value <= chanceToBuyMore) {
            player.StartCoroutine(WaitAndBuy(buyMoreDelay));
            return;
          }
        }
      }

      passAction.Execute();
    }
  }
}
