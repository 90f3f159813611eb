/*
 * The prefabs: the ones Photon spawns by name, the ones the card bundle names (airship frame,
 * option row, phase screens, narrator) and the ones scene fields point at. All are registered in
 * Resources by name.
 */
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
	/// <summary>
	/// Builds each prefab once and registers it; Setup skips this call when "Player" is already
	/// registered. Order matters where a builder here loads another prefab by name. Bid Entry, Race
	/// Entry and Total War Entry are registered before the UIs whose builders look them up, so
	/// those lookups find them. The remaining name lookups happen in the scene builders.
	/// </summary>
	static void RegisterPrefabs()
	{
		// Spawned over the network by Scene and Player.
		Prefab(PlayerPrefab<Player>("Player"));
		Prefab(PlayerPrefab<AIPlayer>("AIPlayer"));
		Prefab(HandPrefab());
		// Three card kinds and four deck kinds share the Card and Deck builders, and each gets a
		// PhotonView.
		Prefab(Card<FlagshipDisplay>("Flagship"));
		Prefab(Card<AdvisorDisplay>("Advisor"));
		Prefab(Card<OrderDisplay>("Card"));
		Prefab(Deck<OrderDeckDisplay>("Order Deck"));
		Prefab(Deck<AttackDeckDisplay>("Attack Deck"));
		Prefab(Deck<DefenseDeckDisplay>("Defense Deck"));
		Prefab(Deck<DiscardDeckDisplay>("Discard Deck"));

		// Named by the card bundle.
		Prefab(AirshipPrefab());
		Prefab(OptionPrefab());
		Prefab(BidPrefab());
		Prefab(BidEntryPrefab());
		Prefab(BidResultsPrefab());
		Prefab(ResultsPrefab());
		Prefab(RaceEntryPrefab());
		Prefab(TotalWarEntryPrefab());
		// Both end screens share EndGamePrefab. The lambda then sets each screen's entry prefab,
		// which the lookup finds because the entries were registered just above.
		Prefab(EndGamePrefab<RaceForTheThroneUI>("Race Results UI", ui => ui.entryPrefab = Asset<RaceForTheThroneUIEntry>("Race Entry")));
		Prefab(EndGamePrefab<TotalWarUI>("Total War Results UI", ui => ui.entryPrefab = Asset<TotalWarUIEntry>("Total War Entry")));
		Prefab(NarratorPrefab());

		// Named by scene fields.
		Prefab(BuilderPrefab());
		Prefab(ConfirmationPrefab());
		Prefab(PauseMenuPrefab());
		Prefab(LogEntryPrefab());
		Prefab(LobbyEntryPrefab());
	}

	/// <summary>
	/// The key is the root object's name, so the string each builder passes to Obj or Ui is the
	/// name that Asset and Resources.Load use.
	/// </summary>
	static void Prefab(Component root)
	{
		Resources.Register(root.name, root.gameObject);
	}

	/// <summary>
	/// The airship frame start sits 12 units back on z from the player's origin.
	/// </summary>
	static T PlayerPrefab<T>(string name) where T : Player
	{
		GameObject go = Obj(name);
		go.AddComponent<PhotonView>();
		T player = go.AddComponent<T>();
		player.airshipFrameStart = Obj("Airship Frame Start", go.transform, 0f, 0f, -12f).transform;
		return player;
	}

	static Hand HandPrefab()
	{
		GameObject go = Obj("Hand");
		go.AddComponent<PhotonView>();
		Hand hand = go.AddComponent<Hand>();
		hand.fanAnimator = go.AddComponent<Animator>();
		hand.cardPivot = Obj("Card Pivot", go.transform, 0f, -7f, 6f).transform;
		hand.cardLocation = Obj("Card Location", go.transform).transform;
		hand.cardsParent = Obj("Cards", go.transform).transform;
		// The card pivot sits at (0, -7, 6). The three close-ups sit at z = 4, 4.5 and 4.2, with
		// maxToExamine 1 for the card close-up and -1 for the deck and notification close-ups.
		hand.cardCloseUp = CloseUp<CloseUp>("Card Close-Up", go.transform, CardDisplay.CardState.Type.CardCloseUp, 1, 4f);
		hand.deckCloseUp = CloseUp<CloseUp>("Deck Close-Up", go.transform, CardDisplay.CardState.Type.DeckCloseUp, -1, 4.5f);
		hand.notificationCloseUp = CloseUp<NotificationCloseUp>("Notifications", go.transform, CardDisplay.CardState.Type.NotificationCloseUp, -1, 4.2f);
		return hand;
	}

	/// <summary>
	/// Generic so the notification close-up can use its own subclass while sharing placement and
	/// fields.
	/// </summary>
	static T CloseUp<T>(string name, Transform parent, CardDisplay.CardState.Type type, int max, float z) where T : CloseUp
	{
		T closeUp = Obj<T>(name, parent, 0f, 0f, z);
		closeUp.stateType = type;
		closeUp.maxToExamine = max;
		return closeUp;
	}

	// A card: its view, pointer input, collider, back, outline, tokens, notification and options.
	// Also used for the market cards in the game scene.
	static T Card<T>(string name, Transform parent = null) where T : CardDisplay
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<PhotonView>();
		T card = go.AddComponent<T>();
		go.AddComponent<CardInput>();
		card.col = go.AddComponent<Collider>();
		// The back sits 0.01 below the card and the slots 0.01 above, so each lies on its own side
		// of the card's face.
		card.back = Obj<Renderer>("Back", go.transform, 0f, -0.01f, 0f);
		card.border = Obj("Border", go.transform);
		card.outline = Obj<SelectionOutline>("Outline", go.transform);
		// Hidden with SetActive directly, so SelectionOutline.showing keeps its default false,
		// which matches the hidden object.
		card.outline.gameObject.SetActive(false);
		card.tokenDisplay = Obj<TokenDisplay>("Tokens", go.transform);
		card.notification = WorldLabel("Notification", go.transform, "", 0f, 0.1f, 1.2f);
		card.notification.gameObject.SetActive(false);

		// Each card has its own options panel, owned by the card; it starts inactive.
		ConditionalOptionsDisplay options = Ui("Options", go.transform).gameObject.AddComponent<ConditionalOptionsDisplay>();
		options.layout = Ui("Layout", options.transform);
		options.owner = card;
		options.gameObject.SetActive(false);
		card.optionsDisplay = options;

		// These checks test the built component's type, so only a card type that is a BlankDisplay
		// gets a Front renderer.
		if (card is BlankDisplay blank)
			blank.front = Obj<Renderer>("Front", go.transform);

		if (card is OrderDisplay order)
		{
			string[] slotNames = { "Top", "Middle", "Bottom" };
			for (int i = 0; i < slotNames.Length; i++)
			{
				// Slots go at z = 0.4 - 0.4i: Top at 0.4, Middle at 0, Bottom at -0.4. The face
				// renderer stays off until Slot.InstallUpgrade sets an upgrade's material and
				// enables it. order.slots must already have room for three entries.
				Slot slot = Obj<Slot>(slotNames[i], go.transform, 0f, 0.01f, 0.4f - 0.4f * i);
				slot.face = slot.gameObject.AddComponent<Renderer>();
				slot.face.enabled = false;
				slot.outline = Obj<SelectionOutline>("Outline", slot.transform);
				slot.outline.gameObject.SetActive(false);
				order.slots[i] = slot;
			}
		}

		return card;
	}

	static T Deck<T>(string name) where T : DeckDisplay
	{
		GameObject go = Obj(name);
		go.AddComponent<PhotonView>();
		return go.AddComponent<T>();
	}

	// The airship frame every flagship card names. Its counters and speed labels are named after
	// the bonuses and speeds of the card bundle (BundleLinks joins them).
	static Airship AirshipPrefab()
	{
		GameObject go = Obj("Airship");
		Airship airship = go.AddComponent<Airship>();
		// BundleLinks finds bonuses by each counter's object name and speeds by each speed label's
		// object name. The names given to Counter and SpeedLabel below must therefore match the
		// asset names in the card bundle.
		go.AddComponent<BundleLinks>();
		airship.airship = Obj("Hull", go.transform).transform;

		Transform pivot = Obj("Pivot", go.transform).transform;
		airship.pivot = pivot;
		// Positions are relative to the pivot. Order deck, flagship and advisor form a row at z =
		// -2 (x = -2, 0, 2), and the attack, discard and defense decks share the same x values at
		// z = -4.5; the opponent hand is raised 3 units.
		airship.flagshipStart = Obj("Flagship Start", pivot, 0f, 0.1f, -2f).transform;
		airship.advisorStart = Obj("Advisor Start", pivot, 2f, 0.1f, -2f).transform;
		airship.orderDeckStart = Obj("Order Deck Start", pivot, -2f, 0.1f, -2f).transform;
		airship.attackDeckStart = Obj("Attack Deck Start", pivot, -2f, 0.1f, -4.5f).transform;
		airship.defenseDeckStart = Obj("Defense Deck Start", pivot, 2f, 0.1f, -4.5f).transform;
		airship.discardDeckStart = Obj("Discard Deck Start", pivot, 0f, 0.1f, -4.5f).transform;
		airship.opponentHandStart = Obj("Opponent Hand Start", pivot, 0f, 3f, 1f).transform;

		airship.selectionTrigger = Trigger("Attack Target", go.transform);
		// The attack target's collider starts disabled; the zoom trigger's collider stays enabled.
		airship.selectionTrigger.trigger.enabled = false;
		airship.zoomTrigger = Trigger("Zoom", go.transform);

		// The lift lowers the ship to the market; the clip reports when it has stopped.
		Transform shaft = Obj("Lift Shaft", go.transform).transform;
		airship.marketElevator = Obj<MarketElevator>("Elevator", shaft);
		// By the (parameter, method, delay) triple, setting Descend calls FinishedMoving with a
		// delay of 1.
		airship.marketElevator.animator = Animator(airship.marketElevator.gameObject, ("Descend", "FinishedMoving", 1f));

		Transform fills = Obj("Fills", go.transform).transform;
		airship.speedFill = Obj<Animator>("Speed Fill", fills);
		airship.orderFill = Obj<Animator>("Order Fill", fills);
		airship.attackFill = Obj<Animator>("Attack Fill", fills);
		airship.defenseFill = Obj<Animator>("Defense Fill", fills);

		Transform cams = Obj("Camera Spots", go.transform).transform;
		airship.camLocParent = cams;
		// CamSpot gives each spot a position and a pitch about x only; for example, Main sits at
		// (0, 8, -14) pitched 30 degrees.
		airship.mainCamLoc = CamSpot("Main", cams, 0f, 8f, -14f, 30f);
		airship.zoomCamLoc = CamSpot("Zoom", cams, 0f, 5f, -9f, 30f);
		airship.attackerZoomCamLoc = CamSpot("Attacker Zoom", cams, -4f, 5f, -8f, 30f);
		airship.defenderZoomCamLoc = CamSpot("Defender Zoom", cams, 4f, 5f, -8f, 30f);
		airship.orderCamLoc = CamSpot("Orders", cams, 0f, 6f, -8f, 45f);
		airship.speedCamLoc = CamSpot("Speed", cams, 0f, 5f, -4f, 60f);
		airship.overviewCamLoc = CamSpot("Overview", cams, 0f, 20f, -20f, 45f);
		airship.combatCamLoc = CamSpot("Combat", cams, 0f, 10f, 0f, 60f);
		airship.purchaseCamLoc = CamSpot("Purchase", cams, 0f, 6f, 8f, 40f);

		airship.nameLabel = WorldLabel("Name", go.transform, "", 0f, 2f, 0f);

		Transform counters = Obj("Counters", go.transform).transform;
		Transform attack = Obj("Attack", counters, -3f, 0f, -6f).transform;
		Transform defense = Obj("Defense", counters, 3f, 0f, -6f).transform;
		Transform constant = Obj("Ship", counters, 0f, 0f, -7f).transform;
		// Seven counters: two attack, two defense and three ship. BundleLinks walks them in list
		// order (attack, then defense, then constant), loading one Bonus per counter.
		airship.attackCounters.Add(Counter("Accuracy", attack));
		airship.attackCounters.Add(Counter("Firepower", attack));
		airship.defenseCounters.Add(Counter("Agility", defense));
		airship.defenseCounters.Add(Counter("Shield", defense));
		airship.constantCounters.Add(Counter("Hull", constant));
		airship.constantCounters.Add(Counter("Reputation", constant));
		airship.constantCounters.Add(Counter("Crystals", constant));

		// The dial: drag it toward a speed label (thresholds rise from left to right), then confirm.
		SpeedDial dial = Obj<SpeedDial>("Speed Dial", go.transform, 0f, 0.1f, -6f);
		dial.gameObject.AddComponent<CardInput>();
		dial.gameObject.AddComponent<Collider>();
		dial.dial = Obj("Needle", dial.transform).transform;
		// Thresholds -0.33, 0.33 and 1.1 are added in ascending order, with labels at x = -1.5, 0
		// and 1.5. Each SpeedInfo's animator sits on its label object, so BundleLinks loads the
		// Speed named "Slow", "Cruise" or "Fast".
		dial.speedInfos.Add(SpeedLabel("Slow", dial.transform, -0.33f, -1.5f, 1f));
		dial.speedInfos.Add(SpeedLabel("Cruise", dial.transform, 0.33f, 0f, 1.8f));
		dial.speedInfos.Add(SpeedLabel("Fast", dial.transform, 1.1f, 1.5f, 1f));
		// The confirm button needs a collider to take the pointer. ForwardPointerClick passes its
		// click on to the dial's ConfirmSelection, and its Animator is what the dial keeps as
		// confirmationButton.
		GameObject confirm = Obj("Confirm Speed", dial.transform, 0f, 0f, -1f);
		dial.confirmationButton = confirm.AddComponent<Animator>();
		confirm.AddComponent<Collider>();
		confirm.AddComponent<TextMeshPro>().text = "Confirm";
		confirm.AddComponent<ForwardPointerClick>().destination.AddPersistentListener(dial, "ConfirmSelection");
		airship.speedDial = dial;

		return airship;
	}

	static SelectionTrigger Trigger(string name, Transform parent)
	{
		SelectionTrigger trigger = Obj<SelectionTrigger>(name, parent);
		trigger.trigger = trigger.gameObject.AddComponent<Collider>();
		return trigger;
	}

	static Transform CamSpot(string name, Transform parent, float x, float y, float z, float pitch)
	{
		Transform spot = Obj(name, parent, x, y, z).transform;
		spot.localRotation = Quaternion.Euler(pitch, 0f, 0f);
		return spot;
	}

	static BonusLabel Counter(string bonusName, Transform parent)
	{
		BonusLabel counter = Obj<BonusLabel>(bonusName, parent);
		counter.label = counter.gameObject.AddComponent<TextMeshPro>();
		counter.label.text = "0";
		counter.statAnimation = counter.gameObject.AddComponent<Animator>();
		return counter;
	}

	/// <summary>
	/// The label starts hidden. The SpeedInfo is a plain object, not a component, and BundleLinks
	/// fills in its speed.
	/// </summary>
	static SpeedInfo SpeedLabel(string speedName, Transform dial, float threshold, float x, float z)
	{
		TextMeshPro label = WorldLabel(speedName, dial, speedName, x, 0f, z);
		label.gameObject.SetActive(false);
		SpeedInfo info = new SpeedInfo();
		info.xThreshold = threshold;
		info.animator = label.gameObject.AddComponent<Animator>();
		return info;
	}

	// A choice row: clicking it (or its label) chooses the option.
	static ConditionalOptionDisplay OptionPrefab()
	{
		// Parentless, so it is a root prefab. The label is the child that Button creates, found
		// with inactive children included, and the cast holds because Ui gives every UI object a
		// RectTransform.
		Button button = Button("Option", null, "");
		ConditionalOptionDisplay option = button.gameObject.AddComponent<ConditionalOptionDisplay>();
		option.label = button.GetComponentInChildren<TextMeshProUGUI>(true);
		option.animator = button.gameObject.AddComponent<Animator>();
		option.rect = (RectTransform)button.transform;
		Listen(button.onClick, option, "Choose");
		return option;
	}

	static BidUI BidPrefab()
	{
		// The amount label starts at "0"; "-" calls DecreaseBid and "+" calls IncreaseBid.
		BidUI bid = Ui("Bid UI").gameObject.AddComponent<BidUI>();
		bid.amountLabel = Label("Amount", bid.transform, "0");
		Listen(Button("Lower Bid", bid.transform, "-").onClick, bid, "DecreaseBid");
		Listen(Button("Raise Bid", bid.transform, "+").onClick, bid, "IncreaseBid");
		return bid;
	}

	static CalculateBidUI BidResultsPrefab()
	{
		CalculateBidUI results = Ui("Bid Results UI").gameObject.AddComponent<CalculateBidUI>();
		results.entryLayout = Ui("Entries", results.transform);
		// Loads the Bid Entry prefab, which RegisterPrefabs registers before this builder runs.
		results.entryPrefab = Asset<CalculateBidUIEntry>("Bid Entry");
		results.resultLabel = Label("Result", results.transform, "");
		Listen(Button("Acknowledge Bids", results.transform, "OK").onClick, results, "Acknowledge");
		return results;
	}

	static CalculateResultsUI ResultsPrefab()
	{
		CalculateResultsUI ui = Ui("Results UI").gameObject.AddComponent<CalculateResultsUI>();
		ui.attackerName = Label("Attacker", ui.transform, "");
		ui.defenderName = Label("Defender", ui.transform, "");
		ui.attackerIcon = Ui("Attacker Icon", ui.transform).gameObject.AddComponent<RawImage>();
		ui.defenderIcon = Ui("Defender Icon", ui.transform).gameObject.AddComponent<RawImage>();
		ui.hitResultLabel = Label("Hit", ui.transform, "");

		// Three rows pair attacker and defender values. Aim holds Accuracy and Agility, Strike
		// holds Firepower and Shield, and Damage holds Hull and the reputation label; the Damage
		// row starts inactive.
		ui.row1 = Ui("Aim", ui.transform).gameObject;
		ui.accTween = Tween("Accuracy", ui.row1.transform);
		ui.agTween = Tween("Agility", ui.row1.transform);
		ui.row2 = Ui("Strike", ui.transform).gameObject;
		ui.fireTween = Tween("Firepower", ui.row2.transform);
		ui.shieldTween = Tween("Shield", ui.row2.transform);
		ui.row3 = Ui("Damage", ui.transform).gameObject;
		ui.dmgTween = Tween("Hull", ui.row3.transform);
		ui.reputationLabel = Label("Reputation", ui.row3.transform, "");
		ui.row3.SetActive(false);

		ui.confirmButton = Button("Acknowledge Results", ui.transform, "OK");
		return ui;
	}

	static TweenIntLabel Tween(string name, Transform row)
	{
		// The tween and its label share one object; each counts over 0.5 seconds and starts
		// playing by itself.
		TweenIntLabel tween = Label(name, row, "0").gameObject.AddComponent<TweenIntLabel>();
		tween.label = tween.GetComponent<TextMeshProUGUI>();
		tween.time = 0.5f;
		tween.playOnStart = true;
		return tween;
	}

	static CalculateBidUIEntry BidEntryPrefab()
	{
		CalculateBidUIEntry entry = Ui("Bid Entry").gameObject.AddComponent<CalculateBidUIEntry>();
		entry.nameLabel = Label("Name", entry.transform, "");
		entry.bidLabel = Label("Bid", entry.transform, "");
		return entry;
	}

	// A results row reports when its build-in clip has played.
	static RaceForTheThroneUIEntry RaceEntryPrefab()
	{
		RectTransform rect = Ui("Race Entry");
		RaceForTheThroneUIEntry entry = rect.gameObject.AddComponent<RaceForTheThroneUIEntry>();
		// With a null parameter, BuildInFinished is called 0.5 seconds after the clip starts.
		Animator(rect.gameObject, (null, "BuildInFinished", 0.5f));
		entry.rect = rect;
		entry.faction = Ui("Faction", rect).gameObject.AddComponent<RawImage>();
		entry.playerNameLabel = Label("Name", rect, "");
		entry.hullPtsLabel = Label("Hull", rect, "");
		entry.hullPtsDivisorLabel = Label("Hull Divisor", rect, "");
		entry.crystalPtsLabel = Label("Crystals", rect, "");
		entry.crystalPtsDivisorLabel = Label("Crystal Divisor", rect, "");
		entry.repPtsLabel = Label("Reputation", rect, "");
		entry.totalLabel = Label("Total", rect, "");
		return entry;
	}

	static TotalWarUIEntry TotalWarEntryPrefab()
	{
		RectTransform rect = Ui("Total War Entry");
		TotalWarUIEntry entry = rect.gameObject.AddComponent<TotalWarUIEntry>();
		entry.rect = rect;
		entry.faction = Ui("Faction", rect).gameObject.AddComponent<RawImage>();
		entry.playerNameLabel = Label("Name", rect, "");
		entry.winOrLoseLabel = Label("Result", rect, "");
		return entry;
	}

	/// <summary>
	/// Builds the parts both end screens share, then calls fill so each screen sets its own entry
	/// prefab. "dismiss" calls FinishedDismissing after 0.5 seconds; Restart calls RestartGame and
	/// Accept calls ReturnToMenu, whose label is the child that Button created.
	/// </summary>
	static T EndGamePrefab<T>(string name, System.Action<T> fill) where T : EndGameUI
	{
		RectTransform rect = Ui(name);
		T ui = rect.gameObject.AddComponent<T>();
		ui.animator = Animator(rect.gameObject, ("dismiss", "FinishedDismissing", 0.5f));
		ui.entryLayout = Ui("Entries", rect);
		ui.winningPlayerLabel = Label("Winner", rect, "");
		ui.restartButton = Button("Restart", rect, "Restart");
		Listen(ui.restartButton.onClick, ui, "RestartGame");
		Button accept = Button("Accept", rect, "Accept");
		ui.acceptButtonLabel = accept.GetComponentInChildren<TextMeshProUGUI>(true);
		Listen(accept.onClick, ui, "ReturnToMenu");
		fill(ui);
		return ui;
	}

	// The narrator panel opens by itself and closes after "Close".
	static TutorialUI NarratorPrefab()
	{
		RectTransform rect = Ui("Narrator");
		TutorialUI ui = rect.gameObject.AddComponent<TutorialUI>();
		// FinishedOpening is called 0.3 seconds after start, and FinishedClosing 0.3 seconds after
		// "Close".
		ui.animator = Animator(rect.gameObject, (null, "FinishedOpening", 0.3f), ("Close", "FinishedClosing", 0.3f));
		ui.speakerImage = Ui("Speaker", rect).gameObject.AddComponent<RawImage>();
		ui.speech = Label("Speech", rect, "");
		ui.acknowledgeButton = Button("Got It", rect, "Got it");
		return ui;
	}

	static Builder BuilderPrefab()
	{
		// Named "Progress Indicator", the name that Persistent and ConnectToPhoton load it by in
		// the scene builders.
		RectTransform rect = Ui("Progress Indicator");
		Builder builder = rect.gameObject.AddComponent<Builder>();
		builder.animator = rect.gameObject.AddComponent<Animator>();
		// Same as the Animator helper with ("Toggle", "Toggled", 0): setting Toggle calls Toggled
		// with no delay.
		builder.animator.AddEvent("Toggle", "Toggled", 0);
		builder.label = Label("Label", rect, "");
		return builder;
	}

	static ConfirmationUI ConfirmationPrefab()
	{
		ConfirmationUI ui = Ui("Confirmation").gameObject.AddComponent<ConfirmationUI>();
		ui.confirmationLabel = Label("Question", ui.transform, "");
		// Yes calls Confirm and No calls Cancel; the market loads this prefab as "Confirmation".
		Listen(Button("Confirm", ui.transform, "Yes").onClick, ui, "Confirm");
		Listen(Button("Cancel", ui.transform, "No").onClick, ui, "Cancel");
		return ui;
	}

	static MenuUI PauseMenuPrefab()
	{
		RectTransform rect = Ui("Pause Menu");
		MenuUI menu = rect.gameObject.AddComponent<MenuUI>();
		// "dismiss" calls FinishedDismissing after 0.3 seconds; Resume calls Dismiss and the
		// second button calls ReturnToMenu.
		menu.animator = Animator(rect.gameObject, ("dismiss", "FinishedDismissing", 0.3f));
		Listen(Button("Resume", rect, "Resume").onClick, menu, "Dismiss");
		Listen(Button("Return to Menu", rect, "Return to Menu").onClick, menu, "ReturnToMenu");
		// The Restart Game button lives inside restartUI, so that one object holds it.
		menu.restartUI = Ui("Restart", rect).gameObject;
		Listen(Button("Restart Game", menu.restartUI.transform, "Restart Game").onClick, menu, "RestartGame");
		return menu;
	}

	static LogEntry LogEntryPrefab()
	{
		LogEntry entry = Ui("Log Entry").gameObject.AddComponent<LogEntry>();
		entry.background = entry.gameObject.AddComponent<Image>();
		entry.label = Label("Text", entry.transform, "");
		return entry;
	}

	static LobbyListItem LobbyEntryPrefab()
	{
		// Parentless like the option row. The room label is the button's own label, Players and
		// Game Type labels are added beside it, and a click calls Clicked.
		Button button = Button("Lobby Entry", null, "");
		LobbyListItem item = button.gameObject.AddComponent<LobbyListItem>();
		item.rectTransform = (RectTransform)button.transform;
		item.roomLabel = button.GetComponentInChildren<TextMeshProUGUI>(true);
		item.participantsLabel = Label("Players", button.transform, "");
		item.gameTypeLabel = Label("Game Type", button.transform, "");
		Listen(button.onClick, item, "Clicked");
		return item;
	}
}
