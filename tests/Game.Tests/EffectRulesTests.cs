// Effect rules played through the booted game against one AI: the queue, locks, returns, the
// history's names and the AI's play-orders actions.
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;
using static GameBoot;

public class EffectRulesTests
{
	/// <summary>
	/// Indices into an order's slots, as Upgraded and InstallUpgrade take them: Top is slot 0 and
	/// Bottom is slot 2.
	/// </summary>
	const int Top = 0, Bottom = 2;

	static string Label(Player player, Bonus bonus)
	{
		// Reads the text of the first airship counter for that bonus, so a test checks what is
		// shown and not only the count; First throws if the airship has no counter for the bonus.
		return player.airship.constantCounters.First(c => c.bonus == bonus).label.text;
	}

	// The AI's next play-orders decision takes this action.
	static void BotWillChoose(string action)
	{
		// Both role decisions are set because the test does not fix whether the AI attacks or
		// defends when its turn comes.
		foreach (string role in new[] { "Attacker", "Defender" })
		{
			AI.Decision decision = Asset<AI.Decision>("Decide Play Orders as " + role);
			// The weights line up with the actions one for one: 1 at each action of that name and
			// 0 at every other, so a name that matches no action leaves every weight at 0.
			decision.weights = decision.actions.Select(a => a.name == action ? 1f : 0f).ToList();
		}
	}

	[Fact]
	public void NothingCanBePlayedOrPassedWhileAPlayedOrdersEffectsResolve()
	{
		ToCombat();
		// Dispatches sits in the bottom slot; the checks below run before any frame, while its
		// effects are still queued.
		Play(Upgraded(Human, Bottom, "Dispatches Upgrade"));

		Assert.DoesNotContain("Pass", Screen());
		OrderDisplay other = (OrderDisplay)Human.hand.cards[0];
		Human.hand.cardCloseUp.ExamineCard(other);
		Assert.DoesNotContain(other.optionsDisplay._displaying, d => d.option.displayText == "Play");

		// The turn passes only once the effects finish; 9 cards is the 7 left after the play plus
		// two more.
		Assert.True(Runner.RunUntil(() => State.turnOwner == Bot, 5f));
		Assert.IsType<PlayOrdersPhase>(State.currentPhase);
		Assert.Equal(9, Human.hand.cards.Count);
	}

	[Fact]
	public void CutCablesReturnedToItsOwnersHandEndsItsLockAndTheLogNamesTheReturner()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		// The human plays first so that the turn passes and the AI can play in answer.
		Play((OrderDisplay)human.hand.cards[0]);
		OrderDisplay cables = Upgraded(bot, Top, "Cut Cables Upgrade");
		cables.photonView.RPC("Play", RpcTarget.All);
		// While Cut Cables is in play the human's order deck refuses draws; the return below must
		// lift this.
		Assert.False(human.startingDeck.CanDraw());
		Play(Upgraded(human, Top, "Recall Signal Upgrade"));

		human.hand.cardCloseUp.ExamineCard(cables);
		Click("Return to hand");

		Assert.Same(bot.hand, cables.inHand);
		Assert.True(human.startingDeck.CanDraw());
		Assert.Contains("You returned a card to the hand of AI 1", Screen());
	}

	[Fact]
	public void SecondThoughtsOffersItsOwnLabelAndTakesTheOrderOutOfTheDeckCloseUp()
	{
		ToCombat(seed: 15); // Orsk, whose advisor offers Second Thoughts
		Player human = Human, bot = Bot;
		Play((OrderDisplay)human.hand.cards[0]);
		OrderDisplay target = (OrderDisplay)bot.hand.cards[0];
		target.photonView.RPC("Play", RpcTarget.All);
		Play(Upgraded(human, Top, "Recall Signal Upgrade"));

		// After two clicks on the AI's played order, it sits in the deck close-up, where the plain
		// return option shows beside the advisor's label.
		target.Click(default(Vector2), default(Vector3));
		target.Click(default(Vector2), default(Vector3));
		Assert.Contains(target, human.hand.deckCloseUp.examiningCards);
		Assert.Contains("Return to hand", Screen());
		Click("Second thoughts: return to hand");

		Assert.Same(bot.hand, target.inHand);
		Assert.Empty(human.hand.deckCloseUp.examiningCards);
		// The returned order stays locked in the AI's hand, and the turn moves on to the AI.
		Assert.True(target.locked);
		Assert.Same(bot, State.turnOwner);
	}

	[Fact]
	public void TheAIPlaysItsRecallSignalAndIsNamedAsTheReturner()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		AI.ReturnAction returns = Asset<AI.ReturnAction>("AI Return One");
		// Setting both chances to 1 makes the AI's return action go through every time rather than
		// by chance.
		returns.chanceToDiscard = returns.chanceToDiscardParticularCard = 1f;
		BotWillChoose("AI Play Recall Signal");
		OrderDisplay recall = Upgraded(bot, Top, "Recall Signal Upgrade");
		OrderDisplay played = (OrderDisplay)human.hand.cards[0];

		Play(played);

		// The human's played order coming back to its hand shows that the AI's Recall Signal ran.
		Assert.True(Runner.RunUntil(() => played.inHand, 10f));
		Assert.NotNull(recall.inDeck);
		Assert.Contains("AI 1 returned a card to the hand of You", Screen());
	}

	[Fact]
	public void TheDefensiveAIShieldsItselfOnceTheEnemyFirepowerMeetsItsShields()
	{
		ToCombat(seed: 1);
		Player human = Human, bot = Bot;
		Assert.Same(bot, State.defender);
		BonusList bonuses = Scene.data.bonusList;
		human.AddSharedBonus(bonuses.accuracyBonus.Index, 20); // past any agility the AI holds
		int shields = bot.GetBonusCount(bonuses.shieldBonus, bot.allDefenseBonuses);
		int firepower = human.GetBonusCount(bonuses.firepowerBonus, human.allAttackBonuses);
		// These two calls raise whichever side is lower, so shields and firepower end equal: with
		// shields 3 and firepower 1, the human gains 2 firepower and the AI gains nothing, leaving
		// both at 3.
		human.AddSharedBonus(bonuses.firepowerBonus.Index, Mathf.Max(shields - firepower, 0));
		bot.AddSharedBonus(bonuses.shieldBonus.Index, Mathf.Max(firepower - shields, 0));
		// Armor plates go onto hand orders until the shields in hand pass that shared total, which
		// is 4 in that example; Upgraded throws once no hand order has a free top slot.
		while (Analyze.AmountOfBonusesInHand(bot, bonuses.shieldBonus) <= Mathf.Max(shields, firepower))
			Upgraded(bot, Top, "Armor Plates Upgrade");
		BotWillChoose("AI Play Defensive");

		Click("Pass");

		// Waits for either outcome so that a pass ends the wait early, then asserts that the
		// defensive play was the one taken.
		Assert.True(Runner.RunUntil(() => bot.defenseDeck.cards.Count > 0 || bot.TurnArguments == "pass", 10f));
		Assert.NotEmpty(bot.defenseDeck.cards);
	}

	[Fact]
	public void TheAIPlaysTheOrderWithTheMostCrystalsForCrystals()
	{
		ToCombat();
		BotWillChoose("AI Play For Crystals");
		OrderDisplay stores = Upgraded(Bot, Bottom, "Reserve Stores Upgrade");
		// The same order also gets Prize Crew in its top slot, which makes it the hand order with
		// the most crystals.
		stores.slots[Top].InstallUpgrade(Asset<Upgrade>("Prize Crew Upgrade"), stores);

		Click("Pass");

		Assert.True(Runner.RunUntil(() => stores.inDeck, 10f));
	}

	[Fact]
	public void GrapeshotTakesHullFromTheEnemyPerFirepowerOnTheOrder()
	{
		ToCombat();
		Bonus hull = Scene.data.bonusList.hullBonus;
		OrderDisplay grapeshot = Upgraded(Human, Top, "Grapeshot Upgrade");
		// The expected hull is worked out before the play: with 10 hull and 3 firepower on the
		// order, it is 7.
		int after = Bot.GetBonusCount(hull, Bot.AllBonuses) - grapeshot.GetBonusCount(Scene.data.bonusList.firepowerBonus);

		Play(grapeshot);

		Assert.Equal(after, Bot.GetBonusCount(hull, Bot.AllBonuses));
		// The counter's label must show the new hull, not only the bonus count.
		Assert.Equal(after.ToString(), Label(Bot, hull));
	}

	[Fact]
	public void SmokeScreenShowsTheEnemysNewReputationAtOnce()
	{
		ToCombat();
		Bonus reputation = Scene.data.bonusList.reputationBonus;
		Play((OrderDisplay)Human.hand.cards[0]);

		// No frame runs between this play and the check, so the label must change within the RPC
		// itself.
		Upgraded(Bot, Bottom, "Smoke Screen Upgrade").photonView.RPC("Play", RpcTarget.All);

		Assert.Equal("1", Label(Human, reputation));
	}

	[Fact]
	public void PrizeCrewDiscardIsLoggedUnderItsOwnersName()
	{
		ToCombat();
		OrderDisplay prize = Upgraded(Human, Top, "Prize Crew Upgrade");

		Human.hand.cardCloseUp.ExamineCard(prize);
		Click("Discard for bonus");

		Assert.Same(Human.discardDeck, prize.inDeck);
		Assert.Contains("You discarded a card for a bonus effect.", Screen());
	}

	[Fact]
	public void PrizeCrewsDiscardDoesNothingWhileAPlayedOrdersEffectsResolve()
	{
		ToCombat();
		OrderDisplay prize = Upgraded(Human, Top, "Prize Crew Upgrade");
		Human.hand.cardCloseUp.ExamineCard(prize);
		// The close-up on Prize Crew stays open while Signal Officer's effects resolve, so the
		// discard is clicked during them.
		Play(Upgraded(Human, Top, "Signal Officer Upgrade"));

		Click("Discard for bonus");

		Assert.Same(Human.hand, prize.inHand);
		Assert.True(Runner.RunUntil(() => State.turnOwner == Bot, 5f));
	}

	[Fact]
	public void BoardingPartyAgainstAnEmptyHandHandsTheTurnOn()
	{
		ToCombat();
		// ToList copies the hand first, because RemoveCard changes the list being walked.
		foreach (CardDisplay card in Bot.hand.cards.ToList())
			Bot.hand.RemoveCard(card);

		Play(Upgraded(Human, Top, "Boarding Party Upgrade"));

		// Checked with no frame run: with no card to take, the effect must pass the turn at once.
		Assert.Same(Bot, State.turnOwner);
	}

	[Fact]
	public void TheAIPlaysNoLockedOrder()
	{
		ToCombat();
		Upgraded(Bot, Top, "Recall Signal Upgrade");
		// Every order in the AI's hand is locked, the Recall Signal one included.
		foreach (CardDisplay card in Bot.hand.cards)
			((OrderDisplay)card).locked = true; // as EffectsCoordinator.ReturnCard leaves them
		int held = Bot.hand.cards.Count;

		// Each action is tried in turn; neither may play a locked order, so the AI's hand count
		// stays the same after each of the human's plays.
		foreach (string action in new[] { "AI Play Recall Signal", "AI Play Random" })
		{
			BotWillChoose(action);
			Play((OrderDisplay)Human.hand.cards[0]);
			// Reaching the human's turn again means the AI's turn ended, whether it played or
			// passed.
			Assert.True(Runner.RunUntil(() => State.turnOwner == Human, 10f));
			Assert.Equal(held, Bot.hand.cards.Count);
		}
	}

	[Fact]
	public void AReturnedOrderDiscardedFromTheHandIsNoLongerLocked()
	{
		ToCombat();
		foreach (CardDisplay card in Bot.hand.cards)
			((OrderDisplay)card).locked = true; // as EffectsCoordinator.ReturnCard leaves them

		Play(Upgraded(Human, Top, "Boarding Party Upgrade"));

		// Boarding Party discards one of the locked AI orders at random, and that order ends up as
		// the last card of the AI's discard deck.
		Assert.False(((OrderDisplay)Bot.discardDeck.cards.Last()).locked);
	}

	[Fact]
	public void AFlagshipDiscardForBonusIsLoggedAsADiscard()
	{
		// Seed 2 gives the human a flagship that offers a discard for 1 firepower.
		ToCombat(seed: 2);
		OrderDisplay card = (OrderDisplay)Human.hand.cards[0];

		Human.hand.cardCloseUp.ExamineCard(card);
		Click("Discard for 1 firepower");

		Assert.Same(Human.discardDeck, card.inDeck);
		Assert.Contains("You discarded a card for 1 firepower.", Screen());
	}

	[Fact]
	public void AfterFreshRecruitsEachExaminedOrderReplacesTheOneBefore()
	{
		ToCombat();
		Play(Upgraded(Human, Bottom, "Fresh Recruits Upgrade"));
		Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[0]);
		Click("Discard / draw 1 cards");
		// The discard and draw runs as a phase of its own; the test waits for play orders to
		// return before examining again.
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase, 5f));

		Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[0]);
		Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[1]);

		// Examining a second order replaces the first in the close-up rather than adding to it.
		Assert.Equal(new[] { Human.hand.cards[1] }, Human.hand.cardCloseUp.examiningCards);
	}

	[Fact]
	public void AFlagshipDiscardOptionLeftOnALockedOrderGoesWithItsTurn()
	{
		ToCombat(seed: 2);
		OrderDisplay card = Upgraded(Human, Top, "Prize Crew Upgrade");
		card.locked = true; // as EffectsCoordinator.ReturnCard leaves it
		Human.hand.cardCloseUp.ExamineCard(card);
		// Both discard options show on the locked order before the pass.
		Assert.Contains("Discard for 1 firepower", Screen());
		Assert.Contains("Discard for bonus", Screen());

		Click("Pass");

		// After the pass, no option beginning with "Discard for" stays on screen.
		Assert.DoesNotContain("Discard for", Screen());
	}

	[Fact]
	public void ResultsUnlockTheOrdersReturnedToEveryHand()
	{
		ToCombat();
		OrderDisplay returned = (OrderDisplay)Bot.hand.cards[0];
		returned.locked = true; // as EffectsCoordinator.ReturnCard leaves it

		// Jumps straight to the results phase with the human owning it; OK dismisses the results
		// screen.
		State.SwitchPhase(Asset<Phase>("Calculate Results Phase"), Human);
		Click("OK");
		Assert.True(Runner.RunUntil(() => !(State.currentPhase is CalculateResultsPhase), 10f));

		Assert.False(returned.locked);
	}
}
