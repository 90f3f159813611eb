// Order effects and the phases around them, played through the booted game against one AI.
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static GameBoot;

public class EffectTests
{
	/// <summary>
	/// Slot indices as in the other effect tests: 0 is the top slot and 2 the bottom.
	/// </summary>
	const int Top = 0, Bottom = 2;

	static void BotPlays(OrderDisplay order)
	{
		// Plays the AI's order by its RPC on every client, without any AI decision and without
		// PlayOrdersPhase.PlayOrder.
		order.photonView.RPC("Play", RpcTarget.All);
	}

	static void AssertTurnPassedTo(Player player)
	{
		Assert.IsType<PlayOrdersPhase>(State.currentPhase);
		Assert.Same(player, State.turnOwner);
	}

	[Fact]
	public void BoardingPartyDiscardsARandomOrderFromTheEnemyHandAndPassesTheTurn()
	{
		ToCombat();
		// A copy of the AI's hand taken before the play, so the discarded card can be checked
		// against it.
		List<CardDisplay> enemyHand = Bot.hand.cards.ToList();

		Play(Upgraded(Human, Top, "Boarding Party Upgrade"));

		CardDisplay discarded = Assert.Single(Bot.discardDeck.cards);
		Assert.Contains(discarded, enemyHand);
		Assert.Null(discarded.inHand);
		Assert.Same(Bot.discardDeck, discarded.inDeck);
		Assert.Equal(enemyHand.Count - 1, Bot.hand.cards.Count);
		AssertTurnPassedTo(Bot);
	}

	[Fact]
	public void EffectsWithNothingToDoStillPassTheTurn()
	{
		ToCombat();
		Player human = Human, bot = Bot;

		// Sharpshooters on an order whose own bonus matches the accuracy: no draw.
		Bonus accuracy = Scene.data.bonusList.accuracyBonus;
		// Picks a hand order that carries no accuracy bonus of its own.
		OrderDisplay sharpshooters = (OrderDisplay)human.hand.cards.First(c => ((OrderDisplay)c).GetBonusCount(accuracy) == 0);
		sharpshooters.slots[Top].InstallUpgrade(Asset<Upgrade>("Sharpshooters Upgrade"), sharpshooters);
		Play(sharpshooters);
		// The 8 dealt, less the one played, leaves 7, and the order deck keeps its 4: no draw took
		// place.
		Assert.Equal(7, human.hand.cards.Count);
		Assert.Equal(4, human.startingDeck.cards.Count);
		AssertTurnPassedTo(bot);

		// Jammed Hatches locks the human's discard: Boarding Party and Fresh Recruits do nothing.
		BotPlays(Upgraded(bot, Top, "Jammed Hatches Upgrade"));
		Assert.True(human.lockedDiscard);
		Assert.Same(human, State.turnOwner);
		OrderDisplay locked = Upgraded(human, Top, "Boarding Party Upgrade");
		// Boarding Party and Fresh Recruits share one order, so a single play checks both against
		// the locked discard.
		locked.slots[Bottom].InstallUpgrade(Asset<Upgrade>("Fresh Recruits Upgrade"), locked);
		int enemyHand = bot.hand.cards.Count;
		Play(locked);
		Assert.Equal(enemyHand, bot.hand.cards.Count);
		Assert.Empty(bot.discardDeck.cards);
		// 7 less this played order is 6, so Fresh Recruits drew nothing.
		Assert.Equal(6, human.hand.cards.Count);
		AssertTurnPassedTo(bot);

		// The AI plays Fresh Recruits as its last order and has nothing to discard for a draw.
		OrderDisplay recruits = Upgraded(bot, Bottom, "Fresh Recruits Upgrade");
		// ToList is needed because each card moved to the discard deck leaves the hand being
		// walked; afterwards Fresh Recruits is the AI's only order.
		foreach (CardDisplay card in bot.hand.cards.Where(c => c != recruits).ToList())
			bot.discardDeck.AddCardToDeck(card.photonView.ViewID, bot.discardDeck.cards.Count);
		BotPlays(recruits);
		// The discard-for-draw phase still opens, then ends with nothing to discard and hands the
		// turn to the human.
		Assert.IsType<DiscardForDrawEffectPhase>(State.currentPhase);
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase && State.turnOwner == human, 5f));
		Assert.Empty(bot.hand.cards);
		// The AI's order deck still holds its 4, so no draw happened.
		Assert.Equal(4, bot.startingDeck.cards.Count);
	}

	[Fact]
	public void SabotageDiscardsItselfAndAnOrderInPlayForTheDiscardPhasesReputation()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		// The human plays first so that the AI has an order in play for Sabotage to target.
		Play((OrderDisplay)human.hand.cards[0]);
		OrderDisplay target = (OrderDisplay)bot.hand.cards[0];
		BotPlays(target);
		OrderDisplay sabotage = Upgraded(human, Top, "Sabotage Upgrade");

		Play(sabotage);

		DiscardEffectPhase phase = Assert.IsType<DiscardEffectPhase>(State.currentPhase);
		Assert.Same(sabotage, phase.orderPlayed);
		Assert.Same(human, State.turnOwner);
		phase.reputationToGain = 2; // the bundled phase grants none
		Bonus reputation = Scene.data.bonusList.reputationBonus;
		// Reputation is read from the shared bonuses both before and after, so the gain is exactly
		// the phase's 2.
		int before = human.GetBonusCount(reputation, human.sharedBonuses);

		// Examining the enemy's played order offers to discard it.
		human.hand.cardCloseUp.ExamineCard(target);
		Click("Discard this order");

		Assert.Same(bot.discardDeck, target.inDeck);
		Assert.Same(human.discardDeck, sabotage.inDeck);
		Assert.Equal(before + 2, human.GetBonusCount(reputation, human.sharedBonuses));
		AssertTurnPassedTo(bot);
	}

	[Fact]
	public void AttackedEnemyAttackedAgainDrawsItsTopOrderOrNothingOnceItsDeckIsEmpty()
	{
		ToCombat();
		// The attacker and defender chosen as combat began.
		Player attacker = State.attacker, defender = State.defender;
		Assert.True(defender.beenAttackedThisTurn);
		Phase selectEnemy = Asset<Phase>("Select Enemy Phase");

		// The attack passes to the attacker again, as the results phase passes it on.
		void AttackAgain()
		{
			State.SwitchPhase(selectEnemy, attacker);
			State.SwitchTurn(attacker);
			// Play orders comes back only once the attack is set up again, and the same pair must
			// still attack and defend.
			Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase, 5f));
			Assert.Same(attacker, State.attacker);
			Assert.Same(defender, State.defender);
		}

		CardDisplay top = defender.startingDeck.TopCardRaw;
		int inHand = defender.hand.cards.Count;
		AttackAgain();
		// The defender's top order went to its hand, one card more than before.
		Assert.Same(defender.hand, top.inHand);
		Assert.Equal(inHand + 1, defender.hand.cards.Count);

		// Draws until the order deck is empty, so the next attack has nothing to draw.
		while (defender.startingDeck.cards.Count > 0)
			defender.startingDeck.Draw();
		inHand = defender.hand.cards.Count;
		AttackAgain();
		Assert.Equal(inHand, defender.hand.cards.Count);
	}

	[Fact]
	public void CleanupShiftsTheMarketDownBeforeTheNextDraw()
	{
		ToCombat();
		OrderDisplay played = (OrderDisplay)Human.hand.cards[0];
		Play(played);
		Market market = Scene.data.market;
		// A copy of each market column's three cards, taken before the cleanup.
		List<CardDisplay[]> rows = market.columns.Select(c => c.cards.ToArray()).ToList();

		// As the bid results hand over to the cleanup.
		State.SwitchPhase(Asset<Phase>("Cleanup Phase"), Human);
		State.SwitchTurn(Human);
		// The cleanup runs on its own and hands over to the draw phase.
		Assert.True(Runner.RunUntil(() => State.currentPhase is DrawPhase, 10f));

		for (int i = 0; i < rows.Count; i++)
		{
			MarketColumn column = market.columns[i];
			// Index 2 is a column's bottom card; it must leave the column for the market deck
			// while the top two move down one place and a new card fills the top.
			CardDisplay bottom = rows[i][2];
			Assert.False(column.Contains(bottom));
			Assert.Same(market.deck, bottom.inDeck);
			Assert.Same(rows[i][0], column.cards[1]);
			Assert.Same(rows[i][1], column.cards[2]);
			Assert.NotNull(column.cards[0]);
		}
		// The order the human played goes to its discard deck in the same cleanup.
		Assert.Same(Human.discardDeck, played.inDeck);
	}

	[Fact]
	public void JammedHatchesCleanedUpAfterTheBidLeavesTheNextRoundsLockWorking()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		Play((OrderDisplay)human.hand.cards[0]);
		BotPlays(Upgraded(bot, Top, "Jammed Hatches Upgrade"));
		Assert.True(human.lockedDiscard);

		// The bid lifts every lock; the cleanup then discards the played Jammed Hatches, which must not unlock again.
		State.SwitchPhase(Asset<Phase>("Bid Phase"), human);
		Assert.False(human.lockedDiscard);
		Click("Place Bid");
		Assert.True(Runner.RunUntil(() => State.currentPhase is CalculateBidPhase, 10f));
		Click("OK");
		Assert.True(Runner.RunUntil(() => State.currentPhase is SetSpeedPhase, 20f));
		// Neither of the AI's play decks holds any orders once the new round starts.
		Assert.Empty(bot.attackDeck.cards.Concat(bot.defenseDeck.cards));

		Click("Confirm Speed");
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase && State.effectQueue.Count == 0, 20f));
		// The human plays only if it starts the round, so that, as before the bid, it has played
		// before the AI's Jammed Hatches.
		if (State.turnOwner == human)
			Play((OrderDisplay)human.hand.cards[0]);
		BotPlays(Upgraded(bot, Top, "Jammed Hatches Upgrade"));
		// The lock must take effect again in the new round.
		Assert.True(human.lockedDiscard);
	}
}
