// A round against the AI played through the booted game: attack passes, results, crystals, the
// market, bids and crafting.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static GameBoot;

public class RoundTests
{
	/// <summary>
	/// Matches a whole label: the screen line must end right after the text, so a label that merely
	/// starts with it does not count.
	/// </summary>
	static bool Shown(string label)
	{
		return Screen().Contains("/Label: " + label + "\n");
	}

	static void Drain(Player player)
	{
		// Adds the negative of the crystal count to the shared crystals bonus, which brings the
		// player to zero.
		player.AddSharedBonus(Scene.data.bonusList.crystalsBonus.Index, -player.CrystalCount);
	}

	[Fact]
	public void PassBeforeTheFirstAttackerComesRoundAgainEndsTheAttacks()
	{
		ToDealtHands(bots: 2, seed: 4);
		// With two bots and seed 4, the whole-turn owner is the player after the human. The human
		// is therefore the last to act before the first attacker would come round again.
		Assert.Same(State.wholeTurnOwner, Scene.data.GetPlayerAfter(Human));
		State.SwitchPhase(Asset<Phase>("Select Enemy Phase"), Human);
		State.SwitchTurn(Human);

		// Passing here ends the round of attacks, and the crystals phase must start within a
		// second.
		Click("Attack Target"); // the human's own airship: a pass
		Assert.True(Runner.RunUntil(() => State.currentPhase is GainCrystalsPhase, 1f));
		// The targets are put away: a later click on an airship passes no more.
		Assert.All(Scene.data.players, p => Assert.False(p.airship.selectionTrigger.trigger.enabled));
	}

	[Fact]
	public void APlayOrDiscardLeftOnAnExaminedOrderGoesWhenTheTurnIsHandedOn()
	{
		ToCombat();
		Human.hand.cardCloseUp.ExamineCard(Upgraded(Human, 0, "Prize Crew Upgrade"));
		// Both options must be up before the pass, so their absence afterwards shows the pass took
		// them down.
		Assert.True(Shown("Play") && Shown("Discard for bonus"));

		Click("Pass");

		Assert.False(Shown("Play") || Shown("Discard for bonus"));
	}

	[Fact]
	public void AHitThatDoesNotBreachTheShieldsShowsNoHullDamage()
	{
		ToCombat();
		// Equal bonuses of 5 on accuracy and shields make the attack hit without breaching. The
		// results panel must read HIT with a hull damage of 0.
		State.attacker.AddSharedBonus(Scene.data.bonusList.accuracyBonus.Index, 5);
		State.defender.AddSharedBonus(Scene.data.bonusList.shieldBonus.Index, 5);
		State.SwitchPhase(Asset<Phase>("Calculate Results Phase"), State.attacker);
		// Six seconds lets the results UI be built before the screen is read.
		Runner.Wait(6f);

		string screen = Screen();
		Assert.Contains("Results UI(Clone)/Hit: HIT", screen);
		Assert.Contains("Results UI(Clone)/Damage/Hull: 0\n", screen);
	}

	[Fact]
	public void TheExtraCrystalGoesToThePlayerWhoseFlagshipHoldsItAndTheDiscardLeavesTheCloseUp()
	{
		ToDealtHands();
		Player human = Human, bot = Bot;
		int botCrystals = bot.CrystalCount, botHand = bot.hand.cards.Count, crystals = human.CrystalCount;
		State.SwitchPhase(Asset<Phase>("Gain Crystals Phase"), human);
		Assert.True(Runner.RunUntil(() => bot.TurnArguments == "done", 5f));
		// The bot marks its crystals turn "done" and gains one crystal per card in hand. For
		// example, 3 crystals with 7 cards end at 10.
		Assert.Equal(botCrystals + botHand, bot.CrystalCount);

		human.hand.cardCloseUp.ExamineCard(human.hand.cards[0]);
		// Discarding the examined card adds 2 crystals and empties the close-up.
		Click("Discard for 2 crystal");
		Assert.Equal(crystals + 2, human.CrystalCount);
		Assert.Empty(human.hand.cardCloseUp.examiningCards);
	}

	[Fact]
	public void TheCrystalsPhasePutsAnExaminedOrderAwayWithItsDiscardOption()
	{
		ToDealtHands();
		State.SwitchPhase(Asset<Phase>("Gain Crystals Phase"), Human);
		Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[0]);
		// Done is pressed with the order still examined. Once the reputation phase starts, no
		// "Discard for" option may remain on screen.
		Click("Done");
		Assert.True(Runner.RunUntil(() => State.currentPhase is GainReputationPhase, 5f));
		Assert.DoesNotContain("Discard for", Screen());
	}

	[Fact]
	public void EachPlayerBuysInOneTurnThoughThePurchaseGoesThroughCrafting()
	{
		ToDealtHands();
		Player human = Human, bot = Bot;
		string log = Log(() =>
		{
			State.SwitchPhase(Asset<Phase>("Buy or Replace Orders Phase"), bot);
			State.SwitchTurn(bot);
			// The buy phase starts on the bot's turn. The bot buys, and the turn reaches the human
			// once Finish shows.
			Assert.True(Runner.RunUntil(() => State.turnOwner == human && Shown("Finish"), 10f));
			human.hand.cardCloseUp.ExamineCard(Scene.data.market.columns.SelectMany(c => c.cards).OfType<OrderDisplay>()
				.First(m => m && m.Cost <= human.CrystalCount));
			Click("Purchase order");
			// Purchasing and then cancelling sends the human through crafting and back. The bot
			// must already be done, so that detour must not give it a second buy turn.
			Click("Cancel");
			Assert.Equal("done", bot.TurnArguments);
			Assert.True(Runner.RunUntil(() => Shown("Finish"), 10f));
			Click("Finish");
			Assert.True(Runner.RunUntil(() => State.currentPhase is BidPhase, 10f));
		});
		// A single "acting with AI Buy" line proves the bot acted once.
		Assert.Single(Regex.Matches(log, "acting with AI Buy"));
	}

	[Fact]
	public void MarketOptionsShowOnlyWhileTheMarketUIHasEnteredThem()
	{
		ToDealtHands();
		// No replace option shows before the market UI is entered. After Enter and a one-second
		// wait the column options appear, and after Exit every Replace label is gone.
		Assert.False(Shown("Replace row 1"));
		Scene.data.market.ui.Enter();
		Runner.Wait(1f);
		Assert.Contains("Replace Column 3/Label: Replace column 3", Screen());
		Scene.data.market.ui.Exit();
		Runner.Wait(1f);
		Assert.DoesNotContain("Replace", Screen());
	}

	[Fact]
	public void AIBidsStayWithinTheirCrystals()
	{
		ToDealtHands(bots: 2, seed: 4);
		Player[] bots = Scene.data.players.Where(p => p is AIPlayer).ToArray();
		// With every AI drained to zero crystals, the only bid within their means is 0, and each
		// of them must place it.
		foreach (Player bot in bots)
			Drain(bot);
		State.SwitchPhase(Asset<Phase>("Bid Phase"), State.wholeTurnOwner);
		Assert.True(Runner.RunUntil(() => bots.All(b => b.TurnArguments != ""), 10f));
		Assert.All(bots, b => Assert.Equal("0", b.TurnArguments));
	}

	[Fact]
	public void AIPurchasesStayWithinTheirCrystals()
	{
		ToDealtHands();
		Player bot = Bot;
		// Trade Charter's own discount is for upgrading the order it is installed on, not for buying it.
		OrderDisplay charter = Scene.data.market.columns.SelectMany(c => c.cards).OfType<OrderDisplay>().First(m => m.name == "Trade Charter");
		Drain(bot);
		// The bot is left one crystal short of the charter's cost minus its buying discount. For
		// example, a cost of 5 and a discount of 1 leave 3 crystals, so the charter must not be
		// offered.
		bot.AddSharedBonus(Scene.data.bonusList.crystalsBonus.Index, charter.Cost - AI.BuyFromMarketUtility.GetDiscountForPlayer(bot) - 1);
		Assert.DoesNotContain(charter, AI.BuyFromMarketUtility.GetAvailableMarketCardsForPlayer(bot, new[] { 1, 1, 1 }));
	}

	[Fact]
	public void CraftingWithTooFewCrystalsShowsTheNotification()
	{
		OrderDisplay bought;
		OrderDisplay played = ToPurchaseTurn(out bought);
		Player human = Human;
		human.hand.cardCloseUp.ExamineCard(bought);
		Click("Purchase order");
		// The crystals are drained after the purchase is chosen, so examining the played order
		// must show the notification and no upgrade button.
		Drain(human);

		human.hand.cardCloseUp.ExamineCard(played);
		Assert.Contains("Notification: Not enough crystals to upgrade this card", Screen());
	}

	[Fact]
	public void APurchaseChosenAsThePurchaseTurnStartsShowsCancelAloneUntilTheUpgradeIsDone()
	{
		OrderDisplay bought;
		OrderDisplay played = ToPurchaseTurn(out bought);
		Human.hand.cardCloseUp.ExamineCard(bought);
		Click("Purchase order");
		// Enough crystals for a row replacement are added. Even so, while the purchase waits for
		// its upgrade, neither Finish nor Replace row 1 may appear within 5 seconds.
		Human.AddSharedBonus(Scene.data.bonusList.crystalsBonus.Index, Market.replaceRowCost);
		Assert.False(Runner.RunUntil(() => Shown("Finish") || Shown("Replace row 1"), 5f));

		Human.hand.cardCloseUp.ExamineCard(played);
		// The price depends on cost and discounts, so the button label is read off the screen
		// rather than computed.
		Click(Regex.Match(Screen(), "Upgrade for \\d+ crystals").Value);
		Assert.True(Runner.RunUntil(() => Shown("Finish") && Shown("Replace row 1"), 10f));
		Click("Finish");
		Assert.True(Runner.RunUntil(() => State.currentPhase is BidPhase, 10f));
	}

	[Fact]
	public void FinishHidesTheMarketOptionsAndNoRowIsReplacedAfterIt()
	{
		ToPurchaseTurn(out _);
		Human.AddSharedBonus(Scene.data.bonusList.crystalsBonus.Index, Market.replaceRowCost);
		int crystals = Human.CrystalCount;
		Assert.True(Runner.RunUntil(() => Shown("Finish") && Shown("Replace row 1"), 10f));
		Click("Replace row 1");
		// Finish is clicked right after Replace row 1. The crystal count at the end equals the one
		// taken before, which shows no row was replaced.
		Click("Finish");
		Runner.Wait(0.7f);
		Assert.DoesNotContain("Replace", Screen());
		Assert.True(Runner.RunUntil(() => State.currentPhase is BidPhase, 10f));
		Click("Yes");
		Assert.Equal(crystals, Human.CrystalCount);
	}
}
