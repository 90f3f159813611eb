// Boots the real game from the menu into an offline game against one AI player, as StartTests does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

static class GameBoot
{
	public static GameState State => Scene.data.gameState;
	public static Player Human => Player.current;
	public static Player Bot => Scene.data.players.First(p => p is AIPlayer);

	static string RepoRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "AssetBundles")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}

	public static void Click(string name)
	{
		StringWriter output = new StringWriter();
		Commands.Execute("click " + name, output);
		Assert.StartsWith("clicked", output.ToString());
	}

	// Both hands dealt (8 orders each, 4 left in each order deck), still in the draw phase.
	public static void ToDealtHands()
	{
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", "https://www.bundle-host.example/game/=" + RepoRoot() + "/");
		Runner.Reset();
		Program.Setup();
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 1f));
		Runner.Frame();

		Click("More Bots");
		Click("Play");
		Assert.True(Runner.RunUntil(() => Scene.data && State.currentPhase is SetupPhase && Human && Human.flagship, 10f));
		Runner.Wait(0.5f);
		Click(Human.flagship.name);
		Assert.True(Runner.RunUntil(() => State.currentPhase is DrawPhase &&
			Scene.data.players.All(p => p.hand.cards.Count == DrawPhase.handStartingSize), 10f));
		Assert.Equal(2, Scene.data.players.Count);
	}

	// Combat against the AI, on the human's turn to play orders.
	public static void ToCombat()
	{
		ToDealtHands();
		Assert.True(Runner.RunUntil(() => State.currentPhase is SetSpeedPhase, 10f));
		Click("Confirm Speed");
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase && State.turnOwner == Human &&
			State.effectQueue.Count == 0, 20f));
	}

	public static T Asset<T>(string name) where T : UnityEngine.Object
	{
		return (T)Persistent.data.content.LoadAsset(name, typeof(T));
	}

	public static int Count(System.Collections.Generic.IEnumerable<Bonus> bonuses, string name)
	{
		return bonuses.Count(b => b.name == name);
	}
}
