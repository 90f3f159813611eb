// Two games on the Photon stand-in server: one hosts a room for two players, the other joins it by name.
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

public class OnlineTests
{
	// The game's screen output for a commands file.
	static string Play(string commands, string server)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, commands);
		try {
			using (Process game = GameBoot.Start("Game.dll", file, server)) {
				string output = game.StandardOutput.ReadToEnd();
				Assert.True(game.WaitForExit(60000));
				return output;
			}
		} finally {
			File.Delete(file);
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
}
