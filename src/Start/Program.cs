/*
 * The start: does Unity's part for this game. It registers the scenes and prefabs, builds each
 * scene's objects from the game's classes with their fields joined as the inspector would, loads
 * the first scene and then runs frames under the command reader.
 *
 * Scenes by build index: 0 "Boot" (module configuration and sign-in, hands over to the menu),
 * 1 "Lobby", 2 "Menu" (Persistent.menuScene), 3 "Game" (the level the menu loads), 4 "Restart Scene".
 */
using System.IO;
using Photon.Pun;
using Sparta;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Program
{
	public const string gameSceneName = "Game";
	public const int lobbyScene = 1;
	public const int gameScene = 3;

	static void Main(string[] args)
	{
		Setup();

		// Show the menu before the first command.
		Runner.RunUntil(() => SceneManager.activeSceneIndex == Persistent.menuScene, 1f);
		Runner.Frame();

		using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : System.Console.In)
		{
			Commands.Run(input, System.Console.Out);
		}
	}

	public static void Setup()
	{
		SceneManager.Register(0, "Boot", BuildBoot);
		SceneManager.Register(lobbyScene, "Lobby", BuildLobby);
		SceneManager.Register(Persistent.menuScene, "Menu", BuildMenu);
		SceneManager.Register(gameScene, gameSceneName, BuildGame);
		SceneManager.Register(4, "Restart Scene", BuildRestart);

		// Prefabs are assets: they outlive Runner.Reset.
		if (Resources.Load("Player") == null)
			Runner.Defer(RegisterPrefabs);

		SceneManager.LoadScene(0);
	}

	#region Scenes

	static void BuildBoot()
	{
		// ModuleConfiguration keeps its object across scenes, and the sign-in with it.
		GameObject config = Obj("Module Configuration");
		config.AddComponent<ModuleConfiguration>();
		DebugLogIn logIn = config.AddComponent<DebugLogIn>();
		logIn.backend = config.AddComponent<LoginToBackend>();
		logIn.username = System.Environment.GetEnvironmentVariable("PLAYER_NAME") ?? "Captain";
		logIn.password = "captain";

		// The menu opens once signed in (DebugLogIn names the player as it signs in).
		logIn.StartCoroutine(MenuWhenSignedIn());
	}

	static System.Collections.IEnumerator MenuWhenSignedIn()
	{
		while (PlayerPrefs.GetString("onlineName", "") == "")
			yield return null;
		SceneManager.LoadScene(Persistent.menuScene);
	}

	static void BuildMenu()
	{
		Transform canvas = Canvas("Menu Canvas");
		canvas.gameObject.AddComponent<ResetDefaults>();

		LoadLevel loader = canvas.gameObject.AddComponent<LoadLevel>();
		SetPrefInt tutorialPref = canvas.gameObject.AddComponent<SetPrefInt>();
		tutorialPref.prefName = "tutorial";

		// Signed in: the Lobby opens.
		SetPrefInt onlinePref = canvas.gameObject.AddComponent<SetPrefInt>();
		onlinePref.prefName = "online";
		onlinePref.SetPref(1);

		// Bots and players online share the four seats (flagships and seat rotations).
		IncrementSetting bots = Setting(canvas, "Bots", "botPlayers", 0, 0, 4);
		IncrementSetting humans = Setting(canvas, "Players Online", "maxParticipants", 2, 1, 4);
		bots.includeOtherSettingInMinMax = humans;
		humans.includeOtherSettingInMinMax = bots;

		Button play = Button("Play", canvas, "Play");
		Button tutorial = Button("Tutorial", canvas, "Tutorial");

		// Online: host or join a game by name, or browse the lobby.
		Transform online = Ui("Online", canvas).transform;
		RectTransform loading = Ui("Loading", online);
		ConnectToPhoton network = online.gameObject.AddComponent<ConnectToPhoton>();
		network.builderLocation = loading;
		network.loadingPrefab = Asset<Builder>("Progress Indicator");

		Matchmaker matchmaker = online.gameObject.AddComponent<Matchmaker>();
		matchmaker.network = network;
		matchmaker.numHumanPlayers = humans;
		matchmaker.hostPrivateGameNameInput = Field("Host Name", online);
		matchmaker.joinPrivateGameNameInput = Field("Join Name", online);
		matchmaker.hostGameTypeDropdown = GameTypes(online);
		matchmaker.levelToLoad = gameSceneName;
		matchmaker.builderLocation = loading;
		matchmaker.loadingPrefab = network.loadingPrefab;

		// An offline game leaves the master server first (after an online game the client is still
		// on it). The calls with an argument are run-time listeners.
		Listen(play.onClick, network, "Disconnect");
		play.onClick.AddListener(() => { tutorialPref.SetPref(0); loader.Load(gameScene); });

		Listen(tutorial.onClick, network, "Disconnect");
		tutorial.onClick.AddListener(() => { tutorialPref.SetPref(1); loader.Load(gameScene); });

		// Going online leaves the tutorial, as Play does.
		Button host = Button("Host", online, "Host");
		host.onClick.AddListener(() => tutorialPref.SetPref(0));
		Listen(host.onClick, matchmaker, "HostButtonClicked");
		Button join = Button("Join", online, "Join");
		join.onClick.AddListener(() => tutorialPref.SetPref(0));
		Listen(join.onClick, matchmaker, "JoinButtonClicked");

		Button lobby = Button("Lobby", online, "Lobby");
		lobby.onClick.AddListener(() => { tutorialPref.SetPref(0); loader.Load(lobbyScene); });
		lobby.gameObject.AddComponent<DisableSelectableIfOffline>().selectable = lobby;
	}

	static void BuildLobby()
	{
		Transform canvas = Canvas("Lobby Canvas");
		LobbyList list = canvas.gameObject.AddComponent<LobbyList>();
		list.rectTransform = Ui("Games", canvas);
		list.lobbyItemPrefab = Asset<LobbyListItem>("Lobby Entry");
		list.playerCount = Label("Players", canvas, "0");
		list.gameCount = Label("Game Count", canvas, "0");
		list.inProgressCount = Label("In Progress", canvas, "0");
		list.publicGameNameInput = Field("Game Name", canvas);
		list.passwordInput = Field("Password", canvas);
		list.gameTypeDropdown = GameTypes(canvas);
		list.ping = canvas.gameObject.AddComponent<AudioSource>();
		list.levelToLoad = gameSceneName;
		Listen(Button("Host", canvas, "Host").onClick, list, "HostGame");

		// Connects as the menu does, then joins the lobby, which lists the games.
		ConnectToPhoton network = canvas.gameObject.AddComponent<ConnectToPhoton>();
		network.builderLocation = Ui("Loading", canvas);
		network.loadingPrefab = Asset<Builder>("Progress Indicator");
		list.StartCoroutine(JoinLobby(network));

		LeaveLobby leave = canvas.gameObject.AddComponent<LeaveLobby>();
		Listen(Button("Back", canvas, "Back").onClick, leave, "Leave");
	}

	// As a Start would: after the scene's objects are enabled (LobbyList registers its callbacks).
	static System.Collections.IEnumerator JoinLobby(ConnectToPhoton network)
	{
		yield return null;
		yield return network.Connect(() => PhotonNetwork.JoinLobby());
	}

	static void BuildRestart()
	{
		GameObject restart = Obj("Restart Manager");
		restart.AddComponent<PhotonView>();
		restart.AddComponent<RestartManager>().levelToLoad = gameSceneName;
	}

	static IncrementSetting Setting(Transform parent, string title, string pref, int value, int min, int max)
	{
		Transform row = Ui(title, parent).transform;
		Label("Name", row, title);
		IncrementSetting setting = row.gameObject.AddComponent<IncrementSetting>();
		setting.label = Label("Value", row, value.ToString());
		setting.settingName = pref;
		setting.defaultVal = value;
		setting.min = min;
		setting.max = max;
		Button("Fewer " + title, row, "-").onClick.AddListener(() => setting.Increment(-1));
		Button("More " + title, row, "+").onClick.AddListener(() => setting.Increment(1));
		return setting;
	}

	// The game types in GameTypeEnum order, as LobbyList names them.
	static TMP_Dropdown GameTypes(Transform parent)
	{
		TMP_Dropdown dropdown = Ui("Game Type", parent).gameObject.AddComponent<TMP_Dropdown>();
		dropdown.AddOptions(new System.Collections.Generic.List<string> { "Race for the Throne", "Total War" });
		return dropdown;
	}

	#endregion

	#region Helpers

	static GameObject Obj(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = new GameObject(name);
		if (parent)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static T Obj<T>(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f) where T : Component
	{
		return Obj(name, parent, x, y, z).AddComponent<T>();
	}

	static RectTransform Ui(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent)
			go.transform.SetParent(parent, false);
		return (RectTransform)go.transform;
	}

	static Transform Canvas(string name)
	{
		RectTransform canvas = Ui(name);
		canvas.gameObject.AddComponent<Canvas>();
		return canvas;
	}

	static TextMeshProUGUI Label(string name, Transform parent, string text)
	{
		TextMeshProUGUI label = Ui(name, parent).gameObject.AddComponent<TextMeshProUGUI>();
		label.text = text;
		return label;
	}

	static TextMeshPro WorldLabel(string name, Transform parent, string text, float x = 0f, float y = 0f, float z = 0f)
	{
		TextMeshPro label = Obj<TextMeshPro>(name, parent, x, y, z);
		label.text = text;
		return label;
	}

	static TMP_InputField Field(string name, Transform parent)
	{
		return Ui(name, parent).gameObject.AddComponent<TMP_InputField>();
	}

	static Button Button(string name, Transform parent, string text)
	{
		Button button = Ui(name, parent).gameObject.AddComponent<Button>();
		Label("Label", button.transform, text);
		return button;
	}

	static void Listen(UnityEvent e, Object target, string method)
	{
		e.AddPersistentListener(target, method);
	}

	// An animator whose clips call back: (parameter, method, delay); a null parameter fires on start.
	static Animator Animator(GameObject go, params (string parameter, string method, float delay)[] events)
	{
		Animator animator = go.AddComponent<Animator>();
		foreach (var e in events)
			animator.AddEvent(e.parameter, e.method, e.delay);
		return animator;
	}

	static T Asset<T>(string name) where T : Component
	{
		return Resources.Load<T>(name);
	}

	#endregion
}
