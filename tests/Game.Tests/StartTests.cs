// The start's own scenes: from the menu to an offline game against AI players, through set-up and
// the draw to the speed phase.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameBoot;

public class StartTests
{
	[Fact]
	public void MenuToSpeedPhaseAgainstBots()
	{
		const int bots = 2;
		ToMenu();

		for (int i = 0; i < bots; i++)
			Assert.StartsWith("clicked", Run("click More Bots"));
		Assert.StartsWith("clicked", Run("click Play"));
		Assert.Contains("Updating ...", Run("screen"));

		// Play only starts loading. This waits for the persistent content, the scene data and the
		// setup phase, and the half-second wait after it lets the screen fill.
		Assert.True(Runner.RunUntil(() => Persistent.data && Persistent.data.content && Scene.data &&
			Scene.data.gameState.currentPhase is SetupPhase, 10f));
		Runner.Wait(0.5f);
		string screen = Run("screen");
		Assert.Contains("Title: Set Up", screen);
		Assert.Contains("Click on your flagship when you're ready", screen);
		Assert.Equal(bots + 1, Scene.data.players.Count);
		foreach (Player player in Scene.data.players)
		{
			Assert.True(player.flagship && player.advisor && player.hand && player.airship);
			Assert.True(player.startingDeck && player.attackDeck && player.defenseDeck && player.discardDeck);
			Assert.Equal(12, player.startingDeck.cards.Count);
			// The three counter lists hold 7 counters between them, with one more expected on the
			// current player.
			Assert.Equal(7, player.airship.attackCounters.Count + player.airship.defenseCounters.Count +
				player.airship.constantCounters.Count - (player == Player.current ? 1 : 0));
			Assert.All(player.airship.constantCounters, c => Assert.NotNull(c.bonus));
		}

		// Clicking the human's flagship ends set-up. By the speed phase every hand holds the
		// starting size.
		Assert.StartsWith("clicked", Run("click " + Player.current.flagship.name));
		Assert.True(Runner.RunUntil(() => Scene.data.gameState.currentPhase is SetSpeedPhase, 20f));
		foreach (Player player in Scene.data.players)
			Assert.Equal(DrawPhase.handStartingSize, player.hand.cards.Count);
		Assert.Contains("Title: Set Speed", Run("screen"));
	}

	[Fact]
	public void AFailedBundleDownloadPutsTheProgressIndicatorAway()
	{
		ToMenu();
		// Clearing WEB_ROOT_MAP makes the manifest download fail. The log must report it and the
		// progress indicator must be gone afterwards.
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", null);
		string log = GameBoot.Log(() =>
		{
			Assert.StartsWith("clicked", Run("click Play"));
			Assert.Contains("Updating ...", Run("screen"));
			Runner.Wait(1f);
		});
		Assert.Contains("Could not download the bundle manifest", log);
		Assert.DoesNotContain("Updating ...", Run("screen"));
	}
}
