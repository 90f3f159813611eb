// Boots the real game from the menu into an offline game against AI players, as StartTests does.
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

	public static string RepoRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "AssetBundles")))
			dir = Path.GetDirectoryName(dir);
		return dir;
	}

	public static string Run(string command)
	{
		StringWriter output = new StringWriter();
		Commands.Execute(command, output);
		return output.ToString();
	}

	public static string Screen() => Run("screen");

	public static void Click(string name)
	{
		Assert.StartsWith("clicked", Run("click " + name));
	}

	// The menu, as the start opens it.
	public static void ToMenu()
	{
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", "https://www.bundle-host.example/game/=" + RepoRoot() + "/");
		Runner.Reset();
		Program.Setup();
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 1f));
		Runner.Frame();
	}

	// Persistent's shuffle seed comes from the clock; the tests fix it so that hands repeat.
	public static void FixShuffleSeed()
	{
		Assert.True(Runner.RunUntil(() => Persistent.data, 1f));
		typeof(Persistent).GetField("_seed", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.SetValue(Persistent.data, 1);
	}

	// A hand order with a market upgrade installed in its slot, as buying one does.
	public static OrderDisplay Upgraded(Player player, int slot, string upgrade)
	{
		OrderDisplay order = (OrderDisplay)player.hand.cards.First(c => !((OrderDisplay)c).slots[slot].upgrade);
		order.slots[slot].InstallUpgrade(Asset<Upgrade>(upgrade), order);
		return order;
	}

	public static void Play(OrderDisplay order)
	{
		((PlayOrdersPhase)State.currentPhase).PlayOrder(order);
	}

	// All hands dealt (8 orders each, 4 left in each order deck), still in the draw phase; a seed
	// other than 0 picks the flagships.
	public static void ToDealtHands(int bots = 1, int seed = 0)
	{
		string seedSetting = Environment.GetEnvironmentVariable("UNITY_SEED");
		if (seed != 0)
			Environment.SetEnvironmentVariable("UNITY_SEED", seed.ToString());
		Runner.Reset();
		Environment.SetEnvironmentVariable("UNITY_SEED", seedSetting);
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", "https://www.bundle-host.example/game/=" + RepoRoot() + "/");
		Program.Setup();
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 1f));
		Runner.Frame();

		for (int i = 0; i < bots; i++)
			Click("More Bots");
		Click("Play");
		FixShuffleSeed();
		Assert.True(Runner.RunUntil(() => Scene.data && State.currentPhase is SetupPhase && Human && Human.flagship, 10f));
		Runner.Wait(0.5f);
		Click(Human.flagship.name);
		Assert.True(Runner.RunUntil(() => State.currentPhase is DrawPhase &&
			Scene.data.players.All(p => p.hand.cards.Count == DrawPhase.handStartingSize), 10f));
		Assert.Equal(bots + 1, Scene.data.players.Count);
	}

	// Combat against the AI, on the human's turn to play orders.
	public static void ToCombat(int seed = 0)
	{
		ToDealtHands(1, seed);
		Assert.True(Runner.RunUntil(() => State.currentPhase is SetSpeedPhase, 10f));
		Click("Confirm Speed");
		Assert.True(Runner.RunUntil(() => State.currentPhase is PlayOrdersPhase && State.turnOwner == Human &&
			State.effectQueue.Count == 0, 20f));
	}

	// The human's purchase turn after playing its first order, which is returned; bought is an
	// affordable market order whose upgrade fits a free slot of the played one.
	public static OrderDisplay ToPurchaseTurn(out OrderDisplay bought)
	{
		ToCombat();
		OrderDisplay played = (OrderDisplay)Human.hand.cards[0];
		Play(played);
		State.SwitchPhase(Asset<Phase>("Buy or Replace Orders Phase"), Human);
		State.SwitchTurn(Human);
		bought = Scene.data.market.columns.SelectMany(c => c.cards).OfType<OrderDisplay>()
			.First(m => m.Cost <= Human.CrystalCount && !played.slots[m.UpgradeSlotIndex].upgrade);
		return played;
	}

	// What the game logs (to standard error) while act runs.
	public static string Log(Action act)
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try { act(); }
		finally { Console.SetError(error); }
		return log.ToString();
	}

	public static T Asset<T>(string name) where T : UnityEngine.Object
	{
		return (T)Persistent.data.content.LoadAsset(name, typeof(T));
	}

	public static int Count(System.Collections.Generic.IEnumerable<Bonus> bonuses, string name)
	{
		return bonuses.Count(b => b.name == name);
	}

	// The game or the Photon stand-in server (PhotonServer.dll) as a process of its own; a game with no
	// argument reads its commands from standard input.
	public static System.Diagnostics.Process Start(string program, string argument, string server, string name = null)
	{
		System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, program));
		if (argument != null) start.ArgumentList.Add(argument);
		start.Environment["WEB_ROOT_MAP"] = "https://www.bundle-host.example/game/=" + RepoRoot() + "/";
		if (server != null) start.Environment["PHOTON_SERVER"] = server;
		if (name != null) start.Environment["PLAYER_NAME"] = name;
		System.Diagnostics.Process process = System.Diagnostics.Process.Start(start);
		process.BeginErrorReadLine();
		return process;
	}

	// The stand-in server on a free port; its address is host:port.
	public static System.Diagnostics.Process StartServer(out string address)
	{
		System.Diagnostics.Process server = Start("PhotonServer.dll", "0", null);
		address = "localhost:" + System.Text.RegularExpressions.Regex.Match(server.StandardOutput.ReadLine(), @"port (\d+)").Groups[1].Value;
		return server;
	}
}
