// Orders (OrderDisplay, Slot): cost and slots, playing into the combat decks, buying upgrades.
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static GameBoot;

public class OrderTests
{
	/// <summary>
	/// Looks a card up by name among the market's starting cards and casts it to OrderDisplay;
	/// First throws when no card has that name, so a misspelt name fails the test there.
	/// </summary>
	static OrderDisplay MarketCard(string name)
	{
		return (OrderDisplay)Scene.data.market.startingCards.First(c => c.name == name);
	}

	/// <summary>
	/// Picks the bonus list for the player's current role: attackBonuses while the player is
	/// State.attacker, defenseBonuses otherwise. Bonus checks therefore follow whichever role the
	/// shuffle gave the human.
	/// </summary>
	static List<Bonus> RoleBonuses(Player player)
	{
		return State.attacker == player ? player.attackBonuses : player.defenseBonuses;
	}

	[Fact]
	public void CostAndUpgradeSlotFollowTheFirstUpgradeAndDiscountSumsAllSlots()
	{
		ToDealtHands();
		OrderDisplay longGuns = MarketCard("Long Guns"), armor = MarketCard("Armor Plates");
		// The tuples are (slot of the first upgrade, cost, discount). Long Guns and Armor Plates
		// cost the same but keep their first upgrade in different slots, 0 and 2, and neither
		// gives a discount.
		Assert.Equal((0, 3, 0), (longGuns.UpgradeSlotIndex, longGuns.Cost, longGuns.Discount));
		Assert.Equal((2, 3, 0), (armor.UpgradeSlotIndex, armor.Cost, armor.Discount));
		Assert.Equal(1, MarketCard("Trade Charter").Discount);

		OrderDisplay order = (OrderDisplay)Human.hand.cards[0];
		Upgrade tradeCharter = Asset<Upgrade>("Trade Charter Upgrade"); // cost 2, discount 1
		Assert.Equal((1, 1, 0), (order.UpgradeSlotIndex, order.Cost, order.Discount));
		// Traced: the hand card starts as (1, 1, 0). A Trade Charter in slot 2 leaves slot 1
		// first, so only the discount rises, to 1. A second charter in slot 0 becomes the first
		// upgrade, so cost becomes its 2, and the discount sums both charters to 2.
		order.slots[2].InstallUpgrade(tradeCharter, order);
		Assert.Equal((1, 1, 1), (order.UpgradeSlotIndex, order.Cost, order.Discount));
		order.slots[0].InstallUpgrade(tradeCharter, order);
		Assert.Equal((0, 2, 2), (order.UpgradeSlotIndex, order.Cost, order.Discount));

		// Taking the upgrades out again, as a cancelled upgrade preview does.
		foreach (Slot slot in order.slots)
			slot.InstallUpgrade(null, null);
		// With every slot empty there is no first upgrade, so the slot index reads -1 and cost and
		// discount fall to 0.
		Assert.Equal((-1, 0, 0), (order.UpgradeSlotIndex, order.Cost, order.Discount));
		Assert.Null(order.FirstUpgrade);
	}

	[Fact]
	public void PlayedOrderGoesIntoTheCombatDeckOfItsOwnersRole()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		// The test runs in either role. humanAttacks chooses the deck that should receive the
		// card, and the other deck's count is kept so it can be shown untouched.
		bool humanAttacks = State.attacker == human;
		Assert.Same(humanAttacks ? bot : human, State.defender);

		OrderDisplay order = (OrderDisplay)human.hand.cards[0];
		DeckDisplay deck = humanAttacks ? human.attackDeck : human.defenseDeck;
		DeckDisplay otherDeck = humanAttacks ? human.defenseDeck : human.attackDeck;
		int otherCount = otherDeck.cards.Count;
		string bonus = order.FirstUpgrade.bonuses[0].name;
		// The count taken before the play lets the later check require that exactly the played
		// upgrade's copies of this bonus are added to the role's list.
		int before = Count(RoleBonuses(human), bonus);

		Play(order);

		Assert.Null(order.inHand);
		Assert.Equal(7, human.hand.cards.Count);
		Assert.Same(order, deck.TopCardRaw);
		Assert.Same(deck, order.inDeck);
		Assert.True(order.FaceUp);
		Assert.Equal(otherCount, otherDeck.cards.Count);
		Assert.Equal(before + Count(order.FirstUpgrade.bonuses, bonus), Count(RoleBonuses(human), bonus));
		// Nothing queued: the turn passes on.
		Assert.Same(bot, State.turnOwner);

		// The AI plays on its turn, in the other role.
		OrderDisplay botOrder = (OrderDisplay)bot.hand.cards[0];
		// The bot's card goes through its PhotonView RPC to all clients, which is the networked
		// path. It must land in the deck for the opposite role and not in the other one.
		botOrder.photonView.RPC("Play", RpcTarget.All);
		Assert.Same(botOrder, (humanAttacks ? bot.defenseDeck : bot.attackDeck).TopCardRaw);
		Assert.DoesNotContain(botOrder, (humanAttacks ? bot.attackDeck : bot.defenseDeck).cards);
	}

	[Fact]
	public void PlayedOrderRunsTheEffectsOfAllItsSlotsBeforeTheTurnPasses()
	{
		ToCombat();
		Player human = Human;
		OrderDisplay order = (OrderDisplay)human.hand.cards[0];
		// Each Dispatches upgrade draws 2. After the play the hand holds 7 and the turn stays with
		// the human; once both effects have run the hand holds 11, the starting deck is empty, and
		// only then does the turn pass.
		Upgrade dispatches = Asset<Upgrade>("Dispatches Upgrade"); // draw 2 orders
		order.slots[0].InstallUpgrade(dispatches, order);
		order.slots[2].InstallUpgrade(dispatches, order);

		Play(order);

		Assert.Equal(7, human.hand.cards.Count);
		Assert.Same(human, State.turnOwner);
		// RunUntil gives up after 3 seconds and returns false, which fails the assert.
		Assert.True(Runner.RunUntil(() => State.turnOwner != human, 3f));
		Assert.Equal(11, human.hand.cards.Count);
		Assert.Empty(human.startingDeck.cards);
	}

	[Fact]
	public void PlayedLockEffectBlocksTheEnemyDrawUntilTheOrderIsDiscarded()
	{
		ToCombat();
		OrderDisplay order = (OrderDisplay)Human.hand.cards[0];
		order.slots[0].InstallUpgrade(Asset<Upgrade>("Cut Cables Upgrade"), order);
		DeckDisplay enemyDeck = Bot.startingDeck;
		int inHand = Bot.hand.cards.Count;

		Play(order);

		// While the Cut Cables order is in play, Draw on the bot's starting deck returns null and
		// moves nothing: the deck keeps 4 cards and the bot's hand is unchanged.
		Assert.Null(enemyDeck.Draw());
		Assert.Equal(4, enemyDeck.cards.Count);
		Assert.Equal(inHand, Bot.hand.cards.Count);

		// Discarding by ViewID moves the order to the human's discard deck and lifts the lock. The
		// next Draw then returns the deck's top card and puts it in the bot's hand.
		Scene.data.cardEffects.Discard(order.photonView.ViewID);

		Assert.Same(Human.discardDeck, order.inDeck);
		CardDisplay top = enemyDeck.TopCardRaw;
		Assert.Same(top, enemyDeck.Draw());
		Assert.Same(Bot.hand, top.inHand);
	}

	[Fact]
	public void PurchaseInstallsACopyOfTheMarketUpgradeAndTakesTheCardOffTheMarket()
	{
		ToCombat();
		Player human = Human;
		OrderDisplay order = (OrderDisplay)human.hand.cards[0];
		Play(order);

		Market market = Scene.data.market;
		// Takes the first affordable market order whose upgrade has both a bonus and an effect, so
		// both copies can be checked.
		OrderDisplay bought = market.columns.SelectMany(c => c.cards).OfType<OrderDisplay>().First(m =>
			m.FirstUpgrade.bonuses.Count > 0 && m.FirstUpgrade.effect && m.Cost <= human.CrystalCount);
		MarketColumn column = bought.InMarketColumn;
		int row = System.Array.IndexOf(column.cards, bought);
		Upgrade sold = bought.FirstUpgrade;
		int slot = bought.UpgradeSlotIndex;
		// The slot must be empty beforehand, so an upgrade found there afterwards can only be the
		// purchase.
		Assert.Null(order.slots[slot].upgrade);
		string bonus = sold.bonuses[0].name;
		int before = Count(RoleBonuses(human), bonus);

		AI.BuyFromMarketUtility.BuyCardFromMarketForPlayer(order, bought, human);

		Upgrade installed = order.slots[slot].upgrade;
		Assert.NotNull(installed);
		// The installed upgrade and its effect are new objects owned by the played order. The
		// market card keeps its own upgrade, which it still owns.
		Assert.NotSame(sold, installed);
		Assert.Same(order, installed.owner);
		Assert.NotSame(sold.effect, installed.effect);
		Assert.Same(order, installed.effect.owner);
		Assert.Same(sold, bought.FirstUpgrade);
		Assert.Same(bought, sold.owner);
		Assert.Equal(before + Count(sold.bonuses, bonus), Count(RoleBonuses(human), bonus));

		// Buying takes the card out of its column, leaves a null at its row, and puts it first in
		// the market deck.
		Assert.Null(bought.InMarketColumn);
		Assert.Null(column.cards[row]);
		Assert.Same(bought, market.deck.cards[0]);
	}
}
