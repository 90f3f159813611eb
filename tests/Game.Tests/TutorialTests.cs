// The tutorial, started from the menu and played as its narration asks: the whole round to the Race
// for the Throne panel and back to the menu, and the steps whose rule can break on its own.
using System;
using System.IO;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameBoot;

public class TutorialTests
{
	static Tutorial Tut => Scene.data.tutorial;
	/// <summary>
	/// The step at the tutorial's currentStep index.
	/// </summary>
	static TutorialStep Running => Tut.steps[Tut.currentStep];

	// Returns the log from the menu to the tutorial's first step.
	static string StartTutorial() => Log(() =>
	{
		ToMenu();
		Click("Tutorial");
		FixShuffleSeed();
		// The tutorial counts as started once it has moved past step 0.
		Assert.True(Runner.RunUntil(() => Scene.data && Tut && Tut.currentStep > 0, 10f));
	});

	// The narrator panel, once the last one has closed.
	static TutorialUI Narrator
	{
		get
		{
			// Gathers TutorialUI components on live scene objects. It returns null unless exactly
			// one is open, so a panel still closing makes the wait go on.
			TutorialUI[] open = Runner.SceneObjects.Select(g => g ? g.GetComponent<TutorialUI>() : null).Where(u => u).ToArray();
			return open.Length == 1 ? open[0] : null;
		}
	}

	static CardDisplay InHand(string name) => Human.hand.cards.First(c => c.name == name);

	// Does what the running step waits for, as the narration asks.
	static void Act(TutorialStep step)
	{
		// A narration step waits for its panel, clicks each button its text asks for, and then
		// clicks Got it.
		if (step is NextStepAction || step is SetSpeedTutAction)
		{
			Assert.True(Runner.RunUntil(() => Narrator, 5f));
			// Checks that Pass is already gone before the narration asks for Fire.
			if (step.name == "Tut Combat") // Pass is gone before the narration asks for Fire
				Assert.DoesNotContain(Scene.data.phaseOptionsDisplay._displaying, d => d && d.label.text == "Pass");
			if (step.name == "Tut Bid")
				Assert.True(Runner.RunUntil(() => Scene.data.phaseOptionsDisplay._displaying.Any(d => d && d.label.text == "Finish"), 10f));
			// Each pair maps a phrase the narration may contain to the button it asks for, and
			// more than one pair can match.
			foreach (var (asks, button) in new[] { ("Press OK", "OK"), ("Press Finish", "Finish"), ("close the panel", "Accept") })
				if (step.narration.Contains(asks))
				{
					Click(button);
					Runner.Wait(2f);
					// The panel's Accept only closes it: the game is left by the last step
					Assert.True(Scene.data && !Runner.SceneObjects.Any(g => g && g.GetComponent<EndGameUI>()));
				}
			Click("Got it");
		}
		if (step is SetSpeedTutAction)
		{
			SpeedDial dial = Human.airship.speedDial;
			// Drags the dial to the second speed's position and confirms, which sets that speed.
			dial.Drag(new Vector2(), dial.speedInfos[1].animator.transform.position, null);
			Click("Confirm Speed");
		}
		else if (step.name == "Tut Inspect Spyglass")
		{
			Click("Spyglass");
			Click("Spyglass");
		}
		else if (step is InspectOrdersStep)
		{
			Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[0]);
			Human.hand.cardCloseUp.ExamineCard(Human.hand.cards[0]);
		}
		else if (step is PlaySpecificCardStep play)
		{
			Human.hand.cardCloseUp.ExamineCard(InHand(play.cardsToPlayNames[0]));
			// In the crystals phase the named card is discarded for a crystal; in any other phase
			// it is played.
			Click(State.currentPhase is GainCrystalsPhase ? "Discard for 1 crystal" : "Play");
		}
		else if (step is AIBidStep)
		{
			Click("+");
			Click("Place Bid");
		}
	}

	// Plays the tutorial until the named step runs (or, with null, to its end); returns the log.
	static string PlayTo(string stepName)
	{
		return Log(() =>
		{
			// The loop stops when the scene is gone, the index passes the last step, or the named
			// step runs. A null name matches no step, so the tutorial is played to its end.
			while (Scene.data && Tut && Tut.currentStep < Tut.steps.Count && Running.name != stepName)
			{
				int at = Tut.currentStep;
				Act(Running);
				// Fails with the step's name if its index does not change within 20 seconds and
				// the scene is still there.
				Assert.True(Runner.RunUntil(() => !Scene.data || Tut.currentStep != at, 20f), "stalled at " + Tut.steps[at].name);
				// Until a step is running: instant steps finish in the frame they start.
				for (int k = -1; Scene.data && k != Tut.currentStep;)
				{
					// Frames run until currentStep reads the same twice in a row. Steps that
					// finish at once are passed over, and the next Act meets a step that waits.
					k = Tut.currentStep;
					Runner.Frame();
				}
			}
		});
	}

	[Fact]
	public void TutorialPlaysTheRoundToTheRaceAndTheMenuRunningEveryStepThenHostConnects()
	{
		string log = StartTutorial();
		// The tutorial is kept before playing because it ends back in the menu, where Scene.data
		// is gone.
		Tutorial tutorial = Tut;
		log += PlayTo(null);

		Assert.DoesNotContain("Exception", log);
		for (int i = 0; i < tutorial.steps.Count; i++)
			Assert.Contains("Tutorial step " + i + ": " + tutorial.steps[i].name + "\n", log);
		// Every TutorialStep subclass must be used by at least one step, so each kind of step is
		// exercised.
		Type[] stepTypes = typeof(TutorialStep).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(TutorialStep))).ToArray();
		Assert.All(stepTypes, t => Assert.Contains(tutorial.steps, s => s.GetType() == t));
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 5f));
		Assert.False(PhotonNetwork.OfflineMode);

		Runner.Frame();
		Click("Host");
		// After the tutorial, Host must reach a networked game waiting for players, with no
		// tutorial in its scene.
		Assert.True(Runner.RunUntil(() => Scene.data && Scene.data.gameType && State.currentPhase is WaitForPlayersPhase, 10f));
		Assert.False(PhotonNetwork.OfflineMode);
		Assert.Null(Scene.data.tutorial);
	}

	[Fact]
	public void TheTutorialIsPlayedAgainstOneAIAndLeavesTheBotsSetting()
	{
		ToMenu();
		Click("More Bots");
		Click("More Bots");
		Click("Tutorial");
		Assert.True(Runner.RunUntil(() => Scene.data && Tut && Tut.currentStep > 0, 10f));
		// The tutorial holds one AI despite two More Bots clicks, and returning to the menu leaves
		// the botPlayers setting at 2.
		Assert.Single(Scene.data.players, p => p is AIPlayer);

		Run("key Escape");
		Click("Return to Menu");
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 5f));
		Assert.Equal(2, PlayerPrefs.GetInt("botPlayers"));
	}

	[Fact]
	public void DiscardForCrystalsIsRefusedWhileLockedAndOfferedOnceUnlocked()
	{
		StartTutorial();
		PlayTo("Tut Crystals");
		Assert.True(Runner.RunUntil(() => Narrator, 5f));
		CardDisplay salvage = InHand("Salvage");
		Human.hand.cardCloseUp.ExamineCard(salvage);
		// While the narration is shown, Salvage offers no options at all.
		Assert.Empty(salvage.optionsDisplay._displaying);
		Human.hand.cardCloseUp.ExamineCard(salvage);

		PlayTo("Tut Discard Salvage");
		int crystals = Human.CrystalCount;
		Human.hand.cardCloseUp.ExamineCard(salvage);
		// Once the discard step runs, discarding Salvage adds exactly one crystal.
		Click("Discard for 1 crystal");
		Assert.Equal(crystals + 1, Human.CrystalCount);
	}

	[Fact]
	public void FireIsRefusedWhileItsNarrationIsShownAndThePlayGoesOnOnceClosed()
	{
		StartTutorial();
		PlayTo("Tut Combat");
		Assert.True(Runner.RunUntil(() => Narrator, 5f));
		CardDisplay fire = InHand("Fire");
		Human.hand.cardCloseUp.ExamineCard(fire);
		// The Play button cannot be found while the narration is shown; PlayTo then closes the
		// narration and plays on.
		Assert.StartsWith("no object", Run("click Play"));
		Human.hand.cardCloseUp.ExamineCard(fire);
		PlayTo("Tut AI Plays");
	}

	[Fact]
	public void NarrationsAskForGotItBeforeTheOrderTheirStepCountsAsRead()
	{
		StartTutorial();
		foreach (string step in new[] { "Tut Draw", "Tut Market" })
		{
			PlayTo(step);
			Assert.True(Runner.RunUntil(() => Narrator && Narrator.speech.text.Contains("Press Got it, then click"), 5f));
		}
	}

	[Fact]
	public void IldroTargetsTheHumanAndFiresOnHisOwnTurn()
	{
		StartTutorial();
		PlayTo("Tut Attacked");
		Assert.IsType<PlayOrdersPhase>(State.currentPhase);
		// At Tut Attacked the bot both attacks and holds the turn. By Tut Lock Hand it has played
		// Fire into its attack deck and handed the turn to the human.
		Assert.Equal((Bot, Human, Bot), (State.attacker, State.defender, State.turnOwner));

		PlayTo("Tut Lock Hand");
		Assert.Contains(Bot.attackDeck.cards, c => c.name == "Fire");
		Assert.Same(Human, State.turnOwner);
	}

	[Fact]
	public void IldroBidsTheScriptedAmountWhenTheHumanBids()
	{
		StartTutorial();
		PlayTo("Tut AI Bid");
		int crystals = Bot.CrystalCount;
		PlayTo("Tut Bid Results");

		Assert.IsType<CalculateBidPhase>(State.currentPhase);
		// The human bids 1, from Act's single "+" click, and the bot bids 2. The bot pays its 2
		// crystals and owns the whole turn.
		Assert.Equal(("1", "2"), (Human.TurnArguments, Bot.TurnArguments));
		Assert.Equal(crystals - 2, Bot.CrystalCount);
		Assert.Same(Bot, State.wholeTurnOwner);
	}
}
