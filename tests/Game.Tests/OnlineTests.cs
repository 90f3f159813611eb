// Two games on the Photon stand-in server: one hosts a room for two players, the other joins it by name.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class OnlineTests
{
	// The game's screen output for a commands file, then its log.
	static string Play(string commands, string server, string name = null)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, commands);
		try {
			using (Process game = GameBoot.Start("Game.dll", file, server, name)) {
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				game.ErrorDataReceived += (sender, line) => log.AppendLine(line.Data);
				string output = game.StandardOutput.ReadToEnd();
				Assert.True(game.WaitForExit(60000));
				return output + log;
			}
		} finally {
			File.Delete(file);
		}
	}

	// Commands typed to a game: their output, read up to the answer to a "wait 0" typed after them.
	static string Type(Process game, string commands)
	{
		game.StandardInput.WriteLine(commands + "\nwait 0");
		System.Text.StringBuilder output = new System.Text.StringBuilder();
		for (string line; (line = game.StandardOutput.ReadLine()) != "waited 0 s";)
			output.AppendLine(line);
		return output.ToString();
	}

	[Fact]
	public void StartGameClickedAsSoonAsItShowsGivesBothPlayersTheirCounters()
	{
		string address;
		using (Process server = GameBoot.StartServer(out address))
		using (Process host = GameBoot.Start("Game.dll", null, address, "Carol"))
		using (Process joiner = GameBoot.Start("Game.dll", null, address)) {
			try {
				System.Text.StringBuilder log = new System.Text.StringBuilder();
				host.ErrorDataReceived += (sender, line) => log.AppendLine(line.Data);
				// Each game is typed to in turn, so that the host sets itself up while the joiner waits for
				// its next line, and the joiner while the host does.
				Type(host, "click Host\nwait 2");
				Type(joiner, "click Join\nwait 2");
				Type(host, "wait 0.2\nclick Start Game\nwait 0.5");
				Type(joiner, "wait 1");
				string screen = Type(host, "wait 2\nscreen");

				Assert.DoesNotContain("Exception", log.ToString());
				Assert.Equal(2, Regex.Matches(screen, "Hull: 10").Count);
			} finally {
				host.Kill();
				joiner.Kill();
				server.Kill(true);
			}
		}
	}

	[Fact]
	public async Task HostAndJoinerReachSetUpTogether()
	{
		string address;
		using (Process server = GameBoot.StartServer(out address)) {
			try {
				// Clicks retried in case the other game is late: Join before the room exists fails, and Start
				// Game shows only once the room is full.
				Task<string> host = Task.Run(() => Play("type Host Name Skyfort\nclick Host\nwait 5\nclick Start Game\nwait 3\n" +
					"click Start Game\nwait 3\nclick Start Game\nwait 7\nscreen\nwait 5\n", address));
				Task<string> joiner = Task.Run(() => Play("type Join Name Skyfort\nwait 2\nclick Join\nwait 3\nclick Join\nwait 3\n" +
					"click Join\nwait 10\nscreen\nwait 5\n", address));
				foreach (string output in await Task.WhenAll(host, joiner)) {
					Assert.Contains("Title: Set Up", output);
					Assert.Contains("Click on your flagship when you're ready", output);
					Assert.Equal(2, Regex.Matches(output, @"Airship\(Clone\)/Name: ").Count);
				}
			} finally {
				server.Kill(true);
			}
		}
	}

	[Fact]
	public async Task ARoundShowsEachPlayersNameAndDiscardsOnBothScreensWithTheAirshipsApart()
	{
		string address;
		using (Process server = GameBoot.StartServer(out address)) {
			try {
				// The combat passes and results are clicked until the crystals phase, where only the host
				// discards: one card, whichever of Fire or Brace its hand holds first.
				Task<string> host = Task.Run(() => Play("type Host Name Skyfort\nclick Host\nwait 5\nclick Start Game\nwait 3\n" +
					"click Start Game\nwait 3\nclick Start Game\nwait 7\nclick Ildro\nwait 8\nclick Confirm Speed\n" +
					string.Concat(Enumerable.Repeat("wait 2\nclick Pass\nclick OK\n", 8)) +
					"click Fire\nclick Discard for 2 crystal\nclick Brace\nclick Discard for 2 crystal\nclick Done\nwait 5\nscreen\n", address, "Alice"));
				Task<string> joiner = Task.Run(() => Play("type Join Name Skyfort\nwait 2\nclick Join\nwait 3\nclick Join\nwait 3\n" +
					"click Join\nwait 10\nclick Vetra\nwait 8\nclick Confirm Speed\n" +
					string.Concat(Enumerable.Repeat("wait 2\nclick Pass\nclick OK\nclick Done\n", 11)) + "screen\n", address, "Bob"));
				string[] outputs = await Task.WhenAll(host, joiner);
				Assert.Contains("Text: You discarded 1 cards for crystals.", outputs[0]);
				Assert.Contains("Text: Bob discarded 0 cards for crystals.", outputs[0]);
				Assert.Matches(@"world pos of \(-?0\.00, 6\.00, -20\.00\)", outputs[0]);
				Assert.Contains("Text: Alice discarded 1 cards for crystals.", outputs[1]);
				Assert.Contains("Text: You discarded 0 cards for crystals.", outputs[1]);
				Assert.Matches(@"world pos of \(-?0\.00, 6\.00, 20\.00\)", outputs[1]);
			} finally {
				server.Kill(true);
			}
		}
	}
}
