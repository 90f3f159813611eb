// The menu's online side through the start's scenes: sign-in opens the Lobby, the lobby lists, hosts
// and joins games, and failures are shown. Other hosts' games are rooms on the Photon stand-in server,
// each held by a connection of its own, as the other host's game would hold it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameBoot;

public class MenuTests
{
	// Frames until the server's answers have come, on the clock.
	static void Until(Func<bool> condition)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!condition() && clock.Elapsed.TotalSeconds < 10)
			Runner.Frame();
		Assert.True(condition());
	}

	// A message from a connection of the test's own to the server, and the server's answer.
	static string Ask(TcpClient client, string message)
	{
		new StreamWriter(client.GetStream()) { AutoFlush = true }.WriteLine(message);
		return new StreamReader(client.GetStream()).ReadLine();
	}

	// A lobby game of another host, with the properties LobbyList.HostGame gives it.
	static TcpClient OtherHost(string address, string name, string properties)
	{
		TcpClient host = new TcpClient("localhost", int.Parse(address.Split(':')[1]));
		Assert.Contains(@"""joined""", Ask(host, @"{""op"": ""create"", ""room"": """ + name + @""", ""maxPlayers"": 99, ""open"": true, ""visible"": true, " +
			@"""properties"": {""name"": """ + name + @""", ""curScn"": ""Game"", " + properties + @"}, " +
			@"""lobbyKeys"": [""name"", ""hasPwd"", ""maxP"", ""curP"", ""forbidS"", ""disconnected"", ""gType""]}"));
		return host;
	}

	static List<TcpClient> hosts;
	static string address;

	// The menu on the stand-in server, with other hosts' games there: one open to join, one with a
	// password, one full and one disconnected.
	static void Online(Action test)
	{
		hosts = new List<TcpClient>();
		using (Process server = StartServer(out address)) {
			try {
				hosts.Add(OtherHost(address, "Skyport", @"""maxP"": ""3"", ""curP"": ""1"", ""gType"": 1"));
				hosts.Add(OtherHost(address, "Secret", @"""maxP"": ""2"", ""curP"": ""1"", ""pwd"": ""hush"", ""hasPwd"": ""yes"""));
				hosts.Add(OtherHost(address, "Packed", @"""maxP"": ""2"", ""curP"": ""2"""));
				hosts.Add(OtherHost(address, "Broken", @"""maxP"": ""4"", ""curP"": ""1"", ""disconnected"": ""yes"""));
				Runner.Reset(); // first, so that the runner keeps simulated time: it reads PHOTON_SERVER once
				Environment.SetEnvironmentVariable("PHOTON_SERVER", address);
				ToMenu();
				test();
			} finally {
				Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
				Runner.Reset();
				hosts.ForEach(h => h.Close());
				server.Kill(true);
			}
		}
	}

	static void ToLobby()
	{
		Click("Lobby");
		Until(() => Run("screen").Contains("Lobby Entry(Clone)/Label: Skyport"));
	}

	static void InGame(string waiting)
	{
		Until(() => Scene.data && Scene.data.gameType && Scene.data.gameState.currentPhase is WaitForPlayersPhase &&
			Run("screen").Contains("Subtitle: " + waiting));
	}

	[Fact]
	public void SignInOpensTheLobby()
	{
		ToMenu();
		Assert.Contains(", Lobby", Run("screen"));
		Click("Lobby");
		Runner.Frame();
		Assert.Equal(Program.lobbyScene, SceneManager.activeSceneIndex);
	}

	[Fact]
	public void LobbyListsOnlyOpenPublicGamesAndEscapeReturnsToTheMenu()
	{
		Online(() =>
		{
			ToLobby();
			string screen = Run("screen");
			Assert.Contains("Lobby Entry(Clone)/Players: [1/3]", screen);
			Assert.Contains("Lobby Entry(Clone)/Game Type: Total War", screen);
			Assert.DoesNotContain("Secret", screen);
			Assert.DoesNotContain("Packed", screen);
			Assert.DoesNotContain("Broken", screen);
			Assert.Contains("Lobby Canvas/Game Count: 4", screen);
			Assert.Contains("Lobby Canvas/In Progress: 1", screen);
			Assert.Contains("Lobby Canvas/Players: 4", screen);

			// The server lists only what changed: a game opened later joins the games listed before.
			hosts.Add(OtherHost(address, "Harbor", @"""maxP"": ""2"", ""curP"": ""1"""));
			Until(() => Run("screen").Contains("Lobby Entry(Clone)/Label: Harbor"));
			Assert.Contains("Lobby Entry(Clone)/Label: Skyport", Run("screen"));
			Assert.Contains("Lobby Canvas/Game Count: 5", Run("screen"));

			Run("key Escape");
			Runner.Frame();
			Assert.Equal(Persistent.menuScene, SceneManager.activeSceneIndex);
			Assert.Equal(Photon.Realtime.ClientState.PeerCreated, PhotonNetwork.NetworkClientState);
		});
	}

	[Fact]
	public void LobbyHostsTheChosenGameTypeForTheChosenPlayersAndJoinsAListedGame()
	{
		Online(() =>
		{
			ToLobby();
			Click("Host");
			Runner.Wait(0.5f);
			Assert.Equal(Program.lobbyScene, SceneManager.activeSceneIndex);
			Run("type Game Name Mine");
			Run("type Password hush");
			Run("pick Game Type 1");
			Click("Host");
			InGame("1 out of 2 have joined");
			Assert.IsType<TotalWar>(Scene.data.gameType);
			Assert.Same(Player.current, Scene.data.gameState.turnOwner);
			Assert.Same(Player.current, Scene.data.gameState.phaseOwner);
			using (TcpClient watcher = new TcpClient("localhost", int.Parse(address.Split(':')[1]))) {
				string listing = Ask(watcher, @"{""op"": ""lobby""}");
				Assert.Contains(@"""hasPwd"":""yes""", listing);
				Assert.DoesNotContain("hush", listing);
			}

			ToMenu();
			ToLobby();
			Click("Skyport");
			InGame("1 out of 3 have joined");
			Assert.Equal("Skyport", PhotonNetwork.CurrentRoom.Name);
			Assert.IsType<TotalWar>(Scene.data.gameType);
		});
	}

	[Fact]
	public void HostAndJoinFailuresAreShown()
	{
		Online(() =>
		{
			Run("type Host Name Skyport");
			Click("Host");
			Until(() => Run("screen").Contains("Label: Failed to create room: "));
			Run("type Join Name Nowhere");
			Click("Join");
			Until(() => Run("screen").Contains("Label: Failed to join room: No room of that name."));

			// Join with no name, once no game is open.
			ToLobby();
			hosts.ForEach(h => h.Close());
			Until(() => Run("screen").Contains("Lobby Canvas/Game Count: 0"));
			Run("key Escape");
			Runner.Frame();
			Click("Join");
			Until(() => Run("screen").Contains("Label: Failed to join room: No open room to join."));
		});
	}

	[Fact]
	public void TheLobbyCountsGoBackToZeroWhenItsLastGameLeaves()
	{
		Online(() =>
		{
			ToLobby();
			hosts.ForEach(h => h.Close());
			Until(() => Run("screen").Contains("Lobby Canvas/Game Count: 0"));
			Assert.Contains("Lobby Canvas/In Progress: 0", Run("screen"));
			Assert.Contains("Lobby Canvas/Players: 0", Run("screen"));
		});
	}
}
