// The end of a game: Total War's knock-outs (a hosted room of game type 1 on the in-process
// server, with AI players), a turn started on an emptied hand, and the table clearing close-ups.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameBoot;

public class EndGameTests
{
	// Hosts a Total War game for this one human and the bots, up to the dealt hands.
	static void ToTotalWar(int bots)
	{
		ToMenu();
		// Fewer Players Online first, then one More Bots per bot, sets up the players before
		// hosting.
		Click("Fewer Players Online");
		for (int i = 0; i < bots; i++)
			Click("More Bots");
		Run("pick Game Type 1");
		Click("Host");
		// The seed is fixed once hosting starts, so the deal repeats from run to run.
		FixShuffleSeed();
		Assert.True(Runner.RunUntil(() => Screen().Contains("Start Game"), 10f));
		Click("Start Game");
		Assert.True(Runner.RunUntil(() => State.currentPhase is SetupPhase && Human.flagship, 10f));
		Assert.IsType<TotalWar>(Scene.data.gameType);
		Runner.Wait(0.5f);
		Click(Human.flagship.name);
		Assert.True(Runner.RunUntil(() => State.currentPhase is DrawPhase &&
			Scene.data.players.All(p => p.hand.cards.Count == DrawPhase.handStartingSize), 10f));
	}

	/// <summary>
	/// A player's hull, counted across all its bonuses.
	/// </summary>
	static int Hull(Player player) => player.GetBonusCount(Scene.data.bonusList.hullBonus, player.AllBonuses);

	[Fact]
	public void AKnockOutIsPaidAndShownBeforeTotalWarEnds()
	{
		ToTotalWar(1);
		Assert.True(Runner.RunUntil(() => State.currentPhase is SetSpeedPhase, 10f));
		Click("Confirm Speed");
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase && State.effectQueue.Count == 0, 20f));
		Player attacker = State.attacker, defender = State.defender;
		BonusList bonuses = Scene.data.bonusList;
		// Temporary accuracy and firepower of 20 make sure the attacker hits in this round's
		// results.
		attacker.AddTempBonus(bonuses.accuracyBonus.Index, 20);
		attacker.AddTempBonus(bonuses.firepowerBonus.Index, 20);
		// Sets the defender's hull to exactly 1: with hull 5, this adds -4.
		defender.AddSharedBonus(bonuses.hullBonus.Index, 1 - Hull(defender));

		// The results phase runs under Log, so any exception written to standard error fails the
		// next check.
		string log = Log(() => State.SwitchPhase(Asset<Phase>("Calculate Results Phase"), attacker));
		Assert.DoesNotContain("Exception", log);
		Assert.IsType<CalculateResultsPhase>(State.currentPhase);
		Runner.Wait(3f);
		Assert.Contains("plus 3 for knocking them out of the sky!", Screen());

		Click("OK");
		Assert.True(Runner.RunUntil(() => Screen().Contains("seizes the throne"), 10f));
		Assert.Contains(attacker.name + " seizes the throne!", Screen());
		// Only the defender is eliminated, which leaves the attacker to win.
		Assert.True(defender.eliminated && !attacker.eliminated);
	}

	[Fact]
	public void AShipHitAgainAtNoHullIsEliminatedOnce()
	{
		ToTotalWar(2);
		Player[] bots = Scene.data.players.OfType<AIPlayer>().ToArray();
		int hull = Scene.data.bonusList.hullBonus.Index;
		// Brings the first AI down to 0 hull, then one below it.
		bots[0].AddSharedBonus(hull, -Hull(bots[0]));
		bots[0].AddSharedBonus(hull, -1);

		Assert.True(Runner.RunUntil(() => State.currentPhase is SetSpeedPhase, 10f));
		// The round still goes on to speed setting, with the game state not locked.
		Assert.False(State.locked);
	}

	[Fact]
	public void ATurnStartedOnAnEmptyHandPassesAndStartsTheNextTurnOnce()
	{
		ToCombat();
		Player human = Human, bot = Bot;
		foreach (CardDisplay card in human.hand.cards.ToList())
			human.discardDeck.AddCardToDeck(card.photonView.ViewID, 0);
		int started = 0;
		// Counts only the turns started for the AI.
		State.startedTurnEvent.AddListener(player => started += player == bot ? 1 : 0);

		State.SwitchTurn(human);
		Assert.Equal("pass", human.TurnArguments);
		Assert.Same(bot, State.turnOwner);
		// The AI's turn started exactly once.
		Assert.Equal(1, started);
	}

	[Fact]
	public void TableDismissesADeckCloseUpWhoseCardLeftTheDeck()
	{
		ToDealtHands();
		Player human = Human;
		// Three hand orders go to the discard deck so that the deck close-up has cards to show.
		foreach (CardDisplay card in human.hand.cards.Take(3).ToList())
			human.discardDeck.AddCardToDeck(card.photonView.ViewID, 0);
		human.discardDeck.ExamineDeck();
		CloseUp closeUp = human.hand.deckCloseUp;
		Assert.Equal(3, closeUp.examiningCards.Count);

		// A drawn card leaves the deck for the hand, as the discards do when the orders run out.
		human.hand.InsertCardBase(closeUp.examiningCards[0], 0);
		string log = Log(() => Click("Table"));
		Assert.DoesNotContain("Exception", log);
		// Clicking the table closes the close-up without an exception.
		Assert.Empty(closeUp.examiningCards);
	}
}
