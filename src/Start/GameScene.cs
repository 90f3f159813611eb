/*
 * The game scene: camera rig, table, the scene singleton with the game state and effects, the
 * market with its order cards (each loads the card asset named like the object), and the canvas
 * with the phase prompt, phase options, logs, market controls and the pause menu.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	// Market order cards placed in the scene, by card name.
	static readonly string[] marketCards =
	{
		"Long Guns", "Spyglass", "Armor Plates", "Light Rigging", "Prize Crew", "Fresh Recruits",
		"Boarding Party", "Signal Officer", "Dispatches", "Sharpshooters", "Smoke Screen", "Jammed Hatches",
		"Cut Cables", "Repair Crew", "Trade Charter", "Recall Signal", "Reserve Stores", "Sabotage", "Grapeshot"
	};

	/// <summary>
	/// Runs as the game scene's builder. The canvas comes first because the progress indicator,
	/// prompt, logs and market controls hang under it. The market is built before its view button,
	/// whose camera spot is parented to the market.
	/// </summary>
	static void BuildGame()
	{
		Transform canvas = Canvas("Canvas");

		// Asset finds prefabs by their root object's name, so "Progress Indicator" must match the
		// name that BuilderPrefab registers.
		Persistent persistent = Obj<Persistent>("Persistent");
		persistent.progressIndicatorLocation = Ui("Progress", canvas);
		persistent.progressIndicatorPrefab = Asset<Builder>("Progress Indicator");

		Transform pivot = Obj("Camera Pivot").transform;
		// The camera sits at (0, 14, -26) under the pivot, pitched 25 degrees about x; the scene
		// keeps that pivot as cameraPivot.
		Camera camera = Obj<Camera>("Main Camera", pivot, 0f, 14f, -26f);
		camera.transform.localRotation = Quaternion.Euler(25f, 0f, 0f);
		CameraMovement camMovement = camera.gameObject.AddComponent<CameraMovement>();
		camMovement.moveSpeed = 6f;
		camMovement.rotSpeed = 6f;

		// Half a unit below the origin; the right mouse button pans.
		Table table = Obj<Table>("Table", null, 0f, -0.5f, 0f);
		table.col = table.gameObject.AddComponent<Collider>();
		table.camMovement = camMovement;
		TableInput tableInput = table.gameObject.AddComponent<TableInput>();
		tableInput.panInput = UnityEngine.EventSystems.PointerEventData.InputButton.Right;

		Scene scene = Obj<Scene>("Scene");
		// Scene, GameState, EffectsCoordinator, the market and its deck each get their own
		// PhotonView.
		scene.gameObject.AddComponent<PhotonView>();
		scene.mainCanvas = canvas.GetComponent<Canvas>();
		scene.mainCamera = camera;
		scene.mainCamMovement = camMovement;
		scene.cameraPivot = pivot;

		scene.gameState = Obj<GameState>("Game State");
		scene.gameState.gameObject.AddComponent<PhotonView>();
		scene.gameState.startingPhaseIndex = 0;

		scene.cardEffects = Obj<EffectsCoordinator>("Card Effects");
		scene.cardEffects.gameObject.AddComponent<PhotonView>();

		scene.phasePrompt = Ui("Prompt", canvas).gameObject.AddComponent<PhasePrompt>();
		scene.phasePrompt.title = Label("Title", scene.phasePrompt.transform, "");
		scene.phasePrompt.subtitle = Label("Subtitle", scene.phasePrompt.transform, "");

		// Options go into the Layout child; the panel starts inactive.
		scene.phaseOptionsDisplay = Ui("Phase Options", canvas).gameObject.AddComponent<ConditionalOptionsDisplay>();
		scene.phaseOptionsDisplay.layout = Ui("Layout", scene.phaseOptionsDisplay.transform);
		scene.phaseOptionsDisplay.gameObject.SetActive(false);

		scene.market = BuildMarket(canvas);

		scene.marketDescent = Button("Market View", canvas, "Market").gameObject.AddComponent<DescendToMarket>();
		scene.marketDescent.descendAnimator = scene.marketDescent.gameObject.AddComponent<Animator>();
		// The market view spot is parented to the market, 8 up and 6 back along z, pitched 50
		// degrees.
		scene.marketDescent.marketCamLoc = CamSpot("Market Camera", scene.market.transform, 0f, 8f, -6f, 50f);
		// Listen adds a persistent listener that calls DescendToMarket's Toggle by name, so the
		// string must match that method.
		Listen(scene.marketDescent.GetComponent<Button>().onClick, scene.marketDescent, "Toggle");

		scene.history = LogPanel<HistoryLayout>("History", canvas);
		scene.chat = LogPanel<ChatLayout>("Chat", canvas);
		// Only the chat gets an input field and a Send button, wired to ChatLayout's Send.
		scene.chat.input = Field("Chat Input", scene.chat.transform);
		Listen(Button("Send", scene.chat.transform, "Send").onClick, scene.chat, "Send");

		Obj<ShowMenuUI>("Pause", canvas).menuPrefab = Asset<MenuUI>("Pause Menu");
	}

	/// <summary>
	/// Returns the market with its deck, three columns, crystal counter, starting cards and the
	/// replace options panel under the canvas.
	/// </summary>
	static Market BuildMarket(Transform canvas)
	{
		Market market = Obj<Market>("Market");
		market.gameObject.AddComponent<PhotonView>();
		market.replaceRowConfirmationPrefab = Asset<ConfirmationUI>("Confirmation");

		market.deck = Obj<MarketDeckDisplay>("Market Deck", market.transform, 0f, 0f, 3f);
		market.deck.gameObject.AddComponent<PhotonView>();

		for (int i = 0; i < 3; i++)
		{
			// Columns sit at x = 2i - 2, that is -2, 0 and 2, and all three draw from the one deck
			// at z = 3.
			MarketColumn column = Obj<MarketColumn>("Column " + (i + 1), market.transform, 2f * i - 2f, 0f, 0f);
			column.marketDeck = market.deck;
			column.cardSpacing = 1.6f;
			market.columns.Add(column);
		}

		market.crystalCounter = Obj<BonusLabel>("Crystal Counter", market.transform, 0f, 0f, -5f);
		market.crystalCounter.label = market.crystalCounter.gameObject.AddComponent<TMPro.TextMeshPro>();
		market.crystalCounter.label.text = "0";
		market.crystalCounter.statAnimation = market.crystalCounter.gameObject.AddComponent<Animator>();

		Transform cards = Obj("Market Cards", market.transform).transform;
		// All 19 names become OrderDisplay cards under "Market Cards", each with its own
		// PhotonView and three slots, added to startingCards in array order.
		foreach (string cardName in marketCards)
		{
			market.startingCards.Add(Card<OrderDisplay>(cardName, cards));
		}

		// Replace a row or a column of the market for crystals.
		market.ui = Ui("Market Options", canvas).gameObject.AddComponent<MarketUI>();
		market.ui.marketEntries = new System.Collections.Generic.List<MarketUIEntry>();
		for (int i = 0; i < 3; i++)
		{
			// A copy per pass: without it the lambdas would share the loop variable i and all call
			// with 3.
			int index = i;
			// Labels count from 1 and indices from 0, so "Replace row 1" calls
			// DiscardRowWithConfirmation(0).
			Button row = Button("Replace Row " + (i + 1), market.ui.transform, "Replace row " + (i + 1));
			row.onClick.AddListener(() => market.DiscardRowWithConfirmation(index));
			Button column = Button("Replace Column " + (i + 1), market.ui.transform, "Replace column " + (i + 1));
			column.onClick.AddListener(() => market.DiscardColumnWithConfirmation(index));
			foreach (Button entry in new[] { row, column })
			{
				// Each button moves into its own entry, keeping its local layout, and starts
				// hidden. The entry's "enter" clip calls OptionClips.Entered to show it and "exit"
				// calls Exited, both without delay. Entries end up in the order Row 1, Column 1,
				// Row 2, and so on.
				MarketUIEntry uiEntry = Ui(entry.name + " Entry", market.ui.transform).gameObject.AddComponent<MarketUIEntry>();
				entry.transform.SetParent(uiEntry.transform, false);
				entry.gameObject.SetActive(false);
				uiEntry.gameObject.AddComponent<OptionClips>().option = entry.gameObject;
				uiEntry.animator = Animator(uiEntry.gameObject, ("enter", "Entered", 0f), ("exit", "Exited", 0f));
				market.ui.marketEntries.Add(uiEntry);
			}
		}

		return market;
	}

	// A log panel with its toggle button (Off, Preview, On).
	static T LogPanel<T>(string name, Transform canvas) where T : LogLayout
	{
		T layout = Ui(name, canvas).gameObject.AddComponent<T>();
		layout.content = Ui("Content", layout.transform);
		layout.entryPrefab = Asset<LogEntry>("Log Entry");

		// The toggle button sits on the canvas, not inside the panel, and drives the Animator
		// added to the panel object.
		Button button = Button(name + " Toggle", canvas, name);
		LogToggle toggle = button.gameObject.AddComponent<LogToggle>();
		toggle.animator = layout.gameObject.AddComponent<Animator>();
		toggle.image = button.gameObject.AddComponent<Image>();
		toggle.layout = layout;
		toggle.stateImages = new Image[3];
		string[] states = { "Off", "Preview", "On" };
		// Three state images in Off, Preview, On order; only Off (index 0) starts active.
		for (int i = 0; i < states.Length; i++)
		{
			toggle.stateImages[i] = Ui(states[i], button.transform).gameObject.AddComponent<Image>();
			toggle.stateImages[i].gameObject.SetActive(i == 0);
		}
		Listen(button.onClick, toggle, "OnClicked");
		return layout;
	}
}
