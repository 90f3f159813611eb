// The menu's online side through the start's scenes: sign-in opens the Lobby, the lobby lists, hosts
// and joins games, and failures are shown. Other hosts' rooms come from a PHOTON_ROOMS file.
using System;
using System.IO;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameBoot;

public class MenuTests
{
	const string Rooms = @"[
		{""name"": ""Skyport"", ""maxPlayers"": 99, ""playerCount"": 1, ""properties"": {""name"": ""Skyport"", ""maxP"": ""3"", ""curP"": ""1"", ""gType"": 1, ""curScn"": ""Game""}},
		{""name"": ""Secret"", ""maxPlayers"": 99, ""playerCount"": 1, ""properties"": {""name"": ""Secret"", ""maxP"": ""2"", ""curP"": ""1"", ""pwd"": ""hush""}},
		{""name"": ""Packed"", ""maxPlayers"": 2, ""playerCount"": 2, ""properties"": {""name"": ""Packed"", ""maxP"": ""2"", ""curP"": ""2""}},
		{""name"": ""Broken"", ""maxPlayers"": 99, ""playerCount"": 1, ""properties"": {""name"": ""Broken"", ""maxP"": ""4"", ""curP"": ""1"", ""disconnected"": ""yes""}}]";

	static string Run(string command)
	{
		StringWriter output = new StringWriter();
		Commands.Execute(command, output);
		return output.ToString();
	}

	// The menu, with the other hosts' rooms above on the stand-in server.
	static void ToMenu()
	{
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "AssetBundles")))
			dir = Path.GetDirectoryName(dir);
		Environment.SetEnvironmentVariable("WEB_ROOT_MAP", "https://www.bundle-host.example/game/=" + dir + "/");
		string rooms = Path.Combine(Path.GetTempPath(), "menu-tests-rooms.json");
		File.WriteAllText(rooms, Rooms);
		Environment.SetEnvironmentVariable("PHOTON_ROOMS", rooms);
		Runner.Reset();
		Program.Setup();
		Assert.True(Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 1f));
		Runner.Frame();
	}

	static void ToLobby()
	{
		ToMenu();
		Click("Lobby");
		Runner.Wait(0.5f);
		Assert.Equal(Program.lobbyScene, SceneManager.activeSceneIndex);
	}

	static void InGame(string waiting)
	{
		Assert.True(Runner.RunUntil(() => Scene.data && Scene.data.gameState.currentPhase is WaitForPlayersPhase, 5f));
		Runner.Wait(0.5f);
		Assert.Contains("Subtitle: " + waiting, Run("screen"));
		Environment.SetEnvironmentVariable("PHOTON_ROOMS", null);
	}

	[Fact]
	public void SignInOpensTheLobby()
	{
		ToMenu();
		Environment.SetEnvironmentVariable("PHOTON_ROOMS", null);
		Assert.Contains(", Lobby", Run("screen"));
		Click("Lobby");
		Runner.Frame();
		Assert.Equal(Program.lobbyScene, SceneManager.activeSceneIndex);
	}

	[Fact]
	public void LobbyListsOnlyOpenPublicGamesAndEscapeReturnsToTheMenu()
	{
		ToLobby();
		Environment.SetEnvironmentVariable("PHOTON_ROOMS", null);
		string screen = Run("screen");
		Assert.Contains("Lobby Entry(Clone)/Label: Skyport\n", screen.Replace("\r", ""));
		Assert.Contains("Lobby Entry(Clone)/Players: [1/3]", screen);
		Assert.Contains("Lobby Entry(Clone)/Game Type: Total War", screen);
		Assert.DoesNotContain("Secret", screen);
		Assert.DoesNotContain("Packed", screen);
		Assert.DoesNotContain("Broken", screen);
		Assert.Contains("Lobby Canvas/Game Count: 4", screen);
		Assert.Contains("Lobby Canvas/In Progress: 1", screen);
		Assert.Contains("Lobby Canvas/Players: 5", screen);

		Run("key Escape");
		Runner.Frame();
		Assert.Equal(Persistent.menuScene, SceneManager.activeSceneIndex);
		Assert.Equal(Photon.Realtime.ClientState.PeerCreated, PhotonNetwork.NetworkClientState);
	}

	[Fact]
	public void LobbyHostsTheChosenGameTypeForTheChosenPlayersAndJoinsAListedGame()
	{
		ToLobby();
		Click("Host");
		Runner.Wait(0.5f);
		Assert.Equal(Program.lobbyScene, SceneManager.activeSceneIndex);
		Run("type Game Name Mine");
		Assert.StartsWith("no entry", Run("pick Game Type 2"));
		Run("pick Game Type 1");
		Click("Host");
		InGame("1 out of 2 have joined");
		Assert.IsType<TotalWar>(Scene.data.gameType);

		ToLobby();
		Click("Skyport");
		InGame("1 out of 3 have joined");
		Assert.Equal("Skyport", PhotonNetwork.CurrentRoom.Name);
		Assert.IsType<TotalWar>(Scene.data.gameType);
	}

	[Fact]
	public void FailuresAreShownAndTheLobbyCanHostAgain()
	{
		ToMenu();
		Run("type Host Name Skyport");
		Click("Host");
		Runner.Wait(1f);
		Assert.Contains("Label: Failed to create room: ", Run("screen"));
		Run("type Join Name Nowhere");
		Click("Join");
		Runner.Wait(1f);
		Assert.Contains("Label: Failed to join room: ", Run("screen"));

		// A host that the server turns down (here: sent while off the server) can be tried again.
		Click("Lobby");
		Runner.Wait(0.5f);
		Run("type Game Name Mine");
		LobbyList list = System.Linq.Enumerable.First(Runner.SceneObjects, g => g.GetComponent<LobbyList>()).GetComponent<LobbyList>();
		PhotonNetwork.Disconnect();
		Click("Host");
		list.OnCreateRoomFailed(0, "off the server");
		PhotonNetwork.ConnectUsingSettings();
		Click("Host");
		InGame("1 out of 2 have joined");
	}
}
