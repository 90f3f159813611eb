/*
 * Represents one seat at the table, with a copy on each client created through Photon
 * instantiation. Each copy adds itself to Scene.data.players, but only the owning copy builds the
 * board: Setup starts a chain of coroutines that waits for the flagship list, airship and content
 * bundle, then spawns the networked flagship, advisor, decks and hand, and finally calls
 * FinishSettingUp on all clients. Bonuses are held in five lists (shared, attack, defense, speed,
 * temp), which RPCs change, and RegenerateBonuses copies their counts into the airship's counters.
 * A new speed takes effect at once for Player.current, while other players' speeds wait until the
 * set-speed phase ends.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/* Handles hands-on interactions and networking between a physical instance of the game
 * and its player. */
public class Player : MonoBehaviourPun, IPunInstantiateMagicCallback
{
	public Transform airshipFrameStart;

	/// <summary>
	/// Assigned in OnInstantiated only on the copy whose mine is true, so on each client it points
	/// at that client's own seat.
	/// </summary>
	public static Player current;

	public Hand hand;
	public FlagshipDisplay flagship;
	public CardDisplay advisor;
	public Airship airship;
	public DeckDisplay startingDeck, attackDeck, defenseDeck, discardDeck;
	[HideInInspector] public Speed speed;
	public bool finishedSettingUp = false;

	/// <summary>
	/// Lock counter behind lockedDiscard: setting true adds one and setting false subtracts one, so
	/// two locks followed by one unlock still read as locked.
	/// </summary>
	private int _discardLocks = 0;
	public bool lockedDiscard
	{
		get { return _discardLocks > 0; }
		set
		{
			_discardLocks += value ? 1 : -1;
		}
	}

	public bool eliminated = false;
	public bool beenAttackedThisTurn { get; set; }
	public bool purchasedThisPhase { get; set; }

	public List<Bonus> sharedBonuses = new List<Bonus>();
	private Vector3 speedDir;
	/* We need to maintain a set of bonuses by player, in addition to the specific sets of bonuses for each counter. */
	public List<Bonus> attackBonuses = new List<Bonus>(),
		defenseBonuses = new List<Bonus>(),
		speedBonuses = new List<Bonus>(),
		tempBonuses = new List<Bonus>();

	public PlayerIntEvent playerBidEvent = new PlayerIntEvent();
	public PlayerEvent playerEliminatedEvent = new PlayerEvent();
	[HideInInspector] public UnityEvent sharedBonusesChanged = new UnityEvent();
	
	public int Order { get; set; }

	/// <summary>
	/// Filled by SetArgs or locally; Scene.AllPlayersContainTurnArguments compares this string
	/// across every player.
	/// </summary>
	private string _turnArguments = "";
	public string TurnArguments
	{
		get { return _turnArguments; }
	}

	#region Unity Events
	/* Called on every client when a player has been instantiated via Photon.
	 * Every player needs to run this code to make a copy of the Player. */
	public void OnPhotonInstantiate (PhotonMessageInfo info)
	{
		OnInstantiated();
	}

	protected virtual void OnInstantiated ()
	{
		// mine is virtual, so a subclass can claim ownership differently from photonView.IsMine.
		if (mine) {
			current = this;

			/* Assign this as the 3D camera pivot's parent so we rotate around this instance. */
			Scene.data.cameraPivot.transform.parent = transform;
		}

		// Runs on every client for every player, so the list size matches the number of
		// instantiated players; FinishSettingUp divides by that count.
		Scene.data.players.Add(this);

		// Only the master client writes the participant count into the room properties.
		if (PhotonNetwork.IsMasterClient) {
			Scene.data.ResetParticipants();
		}
	}
	#endregion

	#region RPC Functions
	/* Notify all clients to set the game object name of this player and all associated
	 * game objects to the specified name. */
	[PunRPC]
	public void AssignName (string newName)
	{
		name =  newName;

		// The label is set later because airship may still be null when this RPC arrives.
		StartCoroutine(WaitAndAssignName());
	}

	IEnumerator WaitAndAssignName ()
	{
		// Nothing in this class assigns airship, so the loop checks once per frame until it is set
		// elsewhere.
		while (this.airship == null) {
			yield return null;
		}

		this.airship.nameLabel.text = name;

		Debug.Log("Assigning name " + name + " to player with id " + photonView.ViewID);
	}

	[PunRPC]
	public void Setup(string flagshipName, int order)
	{
		// Order is stored on every client, but only the owner builds the board, because objects
		// made with PhotonNetwork.Instantiate already appear on the other clients.
		Order = order;

		if (photonView.IsMine) {
			StartCoroutine(SetupBoard(flagshipName));
		}
	}

	/* We run this code on every client, on the player object that matches the Photon view ID.
	 * As we set up cards and the deck, we need to know what view ID belongs to the player.
	 * We'll communicate changes to the decks and cards via RPCs. */
	IEnumerator SetupBoard(string flagshipName)
	{
		if (this is AIPlayer) {
			print("Setting up flagship " + Time.time);
		}

		// The steps must run in this order: CreateAdvisor reads the advisor from the flagship's
		// card, so the flagship has to exist first.
		yield return StartCoroutine(CreateFlagship(flagshipName));

		if (this is AIPlayer) {
			print("Setting up advisor " + Time.time);
		}

		yield return StartCoroutine(CreateAdvisor());

		if (this is AIPlayer) {
			print("Setting up starting decks on player " + photonView.ViewID + " " + Time.time);
		}

		yield return StartCoroutine(CreateStartingDeck());

		// The hand is created after the decks, and LoadHand receives this player's view ID so each
		// client can bind the hand to the right seat.
		hand = PhotonNetwork.Instantiate("Hand", Vector3.zero, transform.rotation, 0).GetComponent<Hand>();
		hand.photonView.RPC("LoadHand", RpcTarget.All, photonView.ViewID);

		photonView.RPC("FinishSettingUp", RpcTarget.All, Order);

		// AI players keep their object name; only humans broadcast the name saved in PlayerPrefs.
		if (!(this is AIPlayer)) {
			/* Inform all clients of our chosen online name. */
			photonView.RPC("AssignName", RpcTarget.All, PlayerPrefs.GetString("onlineName"));
		}
	}

	IEnumerator CreateFlagship(string flagshipName)
	{
		// Scene.LoadBundleData fills flagshipList asynchronously, so this waits until the bundle
		// has been read.
		while (Scene.data.flagshipList == null) {
			yield return null;
		}

		if (this is AIPlayer) {
			print("Creating flagship on player with id " + photonView.ViewID);
		}

		/* Create a flagship with no upgrades. */
		flagship = PhotonNetwork.Instantiate("Flagship", Vector3.zero, transform.rotation, 0).GetComponent<FlagshipDisplay>();
		// Passing the owner's view ID lets every client attach the loaded card to this player.
		flagship.photonView.RPC("LoadCard", RpcTarget.All, flagshipName, photonView.ViewID);
	}

	IEnumerator CreateAdvisor()
	{
		while (this.flagship == null) {
			yield return null;
		}

		// Card is only set once the LoadCard RPC has been processed, so the coroutine waits for it
		// before reading the advisor.
		while (this.flagship.Card == null) {
			yield return null;
		}

		while (this.airship == null) {
			yield return null;
		}

		if ((this.flagship.Card as FlagshipCard) == null) {
			print("No flagship card found on " + name);
		}

		this.advisor = PhotonNetwork.Instantiate(
			"Advisor",
			this.airship.advisorStart.position,
			this.airship.advisorStart.rotation,
			0
			).GetComponent<CardDisplay>();
		this.advisor.photonView.RPC("LoadCard", RpcTarget.All, (this.flagship.Card as FlagshipCard).advisor.name, photonView.ViewID);
	}

	IEnumerator CreateStartingDeck()
	{
		while (Persistent.data == null) {
			yield return null;
		}

		while (Persistent.data.content == null) {
			yield return null;
		}

		while (this.airship == null) {
			yield return null;
		}

		AssetBundleRequest deckRequest = Persistent.data.content.LoadAssetAsync("Starting Deck", typeof(Deck));

		yield return deckRequest;

		// Works on an instantiated copy of the bundled Deck asset and only reads its card list.
		Deck startingDeck = Instantiate(deckRequest.asset) as Deck;

		this.startingDeck = PhotonNetwork.Instantiate(
			"Order Deck",
			this.airship.orderDeckStart.position,
			transform.rotation,
			0
			).GetComponent<DeckDisplay>();

		this.startingDeck.photonView.RPC("LoadDeck", RpcTarget.All, photonView.ViewID);

		// Each card gets its own networked CardDisplay, which is loaded by name and then added to
		// the starting deck on all clients.
		foreach (Card card in startingDeck.cards) {
			CardDisplay newCardDisplay = PhotonNetwork.Instantiate(
				"Card",
				this.airship.orderDeckStart.position,
				transform.rotation,
				0
				).GetComponent<CardDisplay>();

			newCardDisplay.photonView.RPC("LoadCard", RpcTarget.All, card.name, photonView.ViewID);
			this.startingDeck.photonView.RPC("AddCardToDeckInstantly", RpcTarget.All, newCardDisplay.photonView.ViewID, 0);
		}

		// The same seed value is sent to every client's copy of the starting deck.
		this.startingDeck.photonView.RPC("SetShuffleSeed", RpcTarget.All, Persistent.data.seed);

		this.attackDeck = PhotonNetwork.Instantiate(
			"Attack Deck",
			this.airship.attackDeckStart.position,
			transform.rotation,
			0
			).GetComponent<DeckDisplay>();

		this.defenseDeck = PhotonNetwork.Instantiate(
			"Defense Deck",
			this.airship.defenseDeckStart.position,
			transform.rotation,
			0
			).GetComponent<DeckDisplay>();

		this.discardDeck = PhotonNetwork.Instantiate(
			"Discard Deck",
			this.airship.discardDeckStart.position,
			transform.rotation,
			0
			).GetComponent<DeckDisplay>();

		this.attackDeck.photonView.RPC("LoadDeck", RpcTarget.All, photonView.ViewID);
		this.startingDeck.photonView.RPC("LoadDeck", RpcTarget.All, photonView.ViewID);
		this.defenseDeck.photonView.RPC("LoadDeck", RpcTarget.All, photonView.ViewID);
		this.discardDeck.photonView.RPC("LoadDeck", RpcTarget.All, photonView.ViewID);

		// Only the discard deck is set face up.
		this.discardDeck.photonView.RPC("SetFaceUp", RpcTarget.All, true);
	}

	[PunRPC]
	public void FinishSettingUp(int order)
	{
		finishedSettingUp = true;

		// Spreads the seats evenly around the table, for example 4 players with order 2 gives 360
		// / 4 * 2 = 180 degrees, and 3 players with order 1 gives 120.
		float offset = 360f / Scene.data.players.Count * order;
		this.transform.Rotate(0, offset, 0);

		print("Rotating player " + photonView.ViewID + " to rotation " + offset + " because declared as order " + order + " with " + Scene.data.players.Count + " players " + Time.time);

		OnFinishedSettingUp();
	}

	/// <summary>
	/// Empty hook that subclasses can override to act once setup is finished.
	/// </summary>
	protected virtual void OnFinishedSettingUp()
	{

	}

	/* Set this player's turn args to the ones the master client indicates. */
	[PunRPC]
	public void SetArgs(string args)
	{
		Local_SetTurnOrderArguments(args);
	}

	public void Local_SetTurnOrderArguments(string args)
	{
		_turnArguments = args;
	}

	[PunRPC]
	public void RegenerateBonuses()
	{
		/* Reset our sets of bonuses. */
		attackBonuses = new List<Bonus>();
		// Only the attack and defense lists are rebuilt; the shared, speed and temp lists keep
		// their contents.
		defenseBonuses = new List<Bonus>();
		
		/* As crystals are fake bonuses, we need to exclude them from actually adding. */	
		List<string> excludedBonuses = new List<string>();
		// When gameState has no attacker, every bonus named like the crystals bonus is left out of
		// the rebuilt lists.
		if (!Scene.data.gameState.attacker) {
			print("Regenerating player bonuses without crystals " + Time.time);
			excludedBonuses.Add(Scene.data.bonusList.crystalsBonus.name);
		}
		/* Get bonuses based on upgrades and effects. */
		if (attackDeck) {
			AddBonusesToListFromDeck(attackBonuses, attackDeck, excludedBonuses);
		}
		if (defenseDeck) {
			AddBonusesToListFromDeck(defenseBonuses, defenseDeck, excludedBonuses);
		}
				
		// Constant counters count every list; attack counters leave out defense bonuses and
		// defense counters leave out attack bonuses.
		RegenerateSpecificLabels(airship.constantCounters, AllBonuses);
	
		RegenerateSpecificLabels(airship.attackCounters,
			sharedBonuses.Concat(attackBonuses).Concat(speedBonuses).Concat(tempBonuses));

		RegenerateSpecificLabels(airship.defenseCounters,
			sharedBonuses.Concat(defenseBonuses).Concat(speedBonuses).Concat(tempBonuses));
	}

	private void AddBonusesToListFromDeck(List<Bonus> list, DeckDisplay deck, List<string> excludedBonuses)
	{
		// Each upgraded slot contributes its upgrade's own bonuses plus any bonuses its effect
		// adds, filtered by name against the exclusion list.
		foreach (OrderDisplay card in deck.cards) {
			foreach (Slot slot in card.slots) {
				if (slot.upgrade) {
					foreach (Bonus bonus in slot.upgrade.bonuses) {
						if (!excludedBonuses.Contains(bonus.name)) {
							list.Add(bonus);
						}
					}
					
					if (slot.upgrade.effect) {
						foreach (Bonus gainedBonus in slot.upgrade.effect.GetAddedBonuses()) {
							if (!excludedBonuses.Contains(gainedBonus.name)) {
								list.Add(gainedBonus);
							}
						}
					}
				}
			}
		}
	}

	[PunRPC]
	public void AddSharedBonus(int bonusIndex, int value)
	{
		// An out-of-range index is logged and the method returns without changing anything.
		if (bonusIndex < 0 || bonusIndex >= Scene.data.bonusList.bonuses.Count) {
			Debug.LogError("Bonus index " + bonusIndex + " is out of range");
			return;
		}

		Bonus newBonus = Scene.data.bonusList.bonuses[bonusIndex];

		// The sign of value picks the direction: 3 adds three copies, -2 removes two, and 0 does
		// nothing. List.Remove removes the first match and does nothing if there is none.
		for (int i = 0; i < value; i++) {
			sharedBonuses.Add(Scene.data.bonusList.bonuses[bonusIndex]);
		}

		for (int i = 0; i > value; i--) {
			sharedBonuses.Remove(Scene.data.bonusList.bonuses[bonusIndex]);
		}

		// Fires elimination once, when a hull change leaves zero hull bonuses across all lists;
		// the eliminated flag stops it from firing again.
		if (!eliminated && bonusIndex == Scene.data.bonusList.hullBonus.Index &&
		    GetBonusCount(Scene.data.bonusList.bonuses[bonusIndex], AllBonuses) == 0) {
			eliminated = true;
			this.playerEliminatedEvent.Invoke(this);
		}

		// The counters are not regenerated here; listeners of this event react to the change
		// instead.
		sharedBonusesChanged.Invoke();
	}

	[PunRPC]
	public void AddTempBonus(int bonusIndex, int value)
	{
		if (bonusIndex < 0 || bonusIndex >= Scene.data.bonusList.bonuses.Count) {
			Debug.LogError("Bonus index " + bonusIndex + " is out of range");
			return;
		}

		// Only positive values add anything; zero or a negative value just triggers a
		// regeneration.
		for (int i = 0; i < value; i++) {
			tempBonuses.Add(Scene.data.bonusList.bonuses[bonusIndex]);
		}

		RegenerateBonuses();
	}
	#endregion

	#region Client Events
	void Update()
	{
	}
	#endregion

	#region Bonus Functions
	public int CrystalCount
	{
		get
		{
			return GetBonusCount(Scene.data.bonusList.crystalsBonus, AllBonuses);
		}
	}

	IEnumerable<BonusLabel> AllBonusCounters
	{
		get
		{
			return airship.constantCounters.Concat(airship.attackCounters).Concat(airship.defenseCounters);
		}
	}

	public IEnumerable<Bonus> AllBonuses
	{
		get
		{
			return sharedBonuses.Concat(attackBonuses).Concat(defenseBonuses).Concat(speedBonuses).Concat(tempBonuses);
		}
	}

	/// <summary>
	/// Matches by name rather than by reference, so separate Bonus instances with the same name all
	/// count. RegenerateSpecificLabels instead compares by reference.
	/// </summary>
	public int GetBonusCount(Bonus bonus, IEnumerable<Bonus> bonusList)
	{
		int count = 0;
		foreach (Bonus other in bonusList) {
			if (other.name == bonus.name) {
				count++;
			}
		}

		return count;
	}

	[PunRPC]
	public void SetSpeed(int speedIndex, Vector3 dir)
	{
		print("Setting speed to index " + speedIndex);
		if (speedIndex < 0 || speedIndex >= airship.speedDial.speedInfos.Count()) {
			Debug.LogError("Speed index " + speedIndex + " is out of range");
			return;
		}

		this.speed = airship.speedDial.speedInfos[speedIndex].speed;
		this.speedDir = dir;

		// Other players subscribe the ApplySpeed(Phase) overload, and that overload ignores every
		// phase except SetSpeedPhase.
		if (this == Player.current) {
			ApplySpeed();
		} else {
			/* Other players should wait until the endSpeedPhase to apply their movements. */
			Scene.data.gameState.endedPhaseEvent.AddListener(ApplySpeed);
		}

		print("Player " + photonView.ViewID + " speed set to " + speed.name);
	}

	private void ApplySpeed(Phase endingPhase)
	{
		if (endingPhase is SetSpeedPhase) {
			ApplySpeed();
		}
	}

	private void ApplySpeed()
	{
		airship.speedDial.dial.forward = speedDir;
		airship.speedDial.RegenerateLabels(false);
		// Holds the Speed's own list rather than a copy, so RegenerateBonuses reads whatever that
		// list contains.
		speedBonuses = speed.bonuses;

		RegenerateBonuses();
		// Removing a listener that was never added does nothing, so the local-player path can call
		// this too.
		Scene.data.gameState.endedPhaseEvent.RemoveListener(ApplySpeed);
	}

	public void RegenerateSpecificLabels(IEnumerable<BonusLabel> specificLabels, IEnumerable<Bonus> bonuses)
	{
		 /* Update the given stat counters from the given bonuses. */
        foreach (BonusLabel counter in specificLabels) {
            // Each counter is reset and then counts the bonuses that are the very same object as
            // its bonus.
            counter.Clear();
            
            foreach (Bonus bonus in bonuses) {
                if (counter.bonus == bonus) {
                    counter.Increment(1);
                }
            }

            counter.Regenerate();
        }
	}
	#endregion

	public List<Bonus> GetCurrentBonusList()
	{
		// Starts from sharedBonuses; the defender check comes last, so it wins if one player is
		// both attacker and defender.
		List<Bonus> list = this.sharedBonuses;

		if (Scene.data.gameState.attacker == this) {
			list = attackBonuses;
		}

		if (Scene.data.gameState.defender == this) {
			list = defenseBonuses;
		}

		return list;
	}

	public List<Bonus> allDefenseBonuses
	{
		// Builds a new list on each access, so changing the result does not change the stored
		// lists.
		get { return defenseBonuses.Concat(speedBonuses).Concat(tempBonuses).Concat(sharedBonuses).ToList(); }
	}

	public List<Bonus> allAttackBonuses
	{
		get { return attackBonuses.Concat(speedBonuses).Concat(tempBonuses).Concat(sharedBonuses).ToList(); }
	}


	[PunRPC]
	public void Chat(string text)
	{
		Scene.data.chat.Add(text, this, null);
	}

	public virtual bool mine
	{
		get { return photonView.IsMine; }
	}

    public void Log(string text, Player player, System.Action onClickedLogEntry = null)
    {
        /* Replace the name of this player with 'You'. */
        string formatted = text.Replace(name, "You");
        Scene.data.history.Add(formatted, player, onClickedLogEntry);
	}

	[PunRPC]
	public void LowerToMarket()
	{
		// Called with a null argument; the same applies to RaiseFromMarket.
		airship.LowerToMarket(null);
	}

	[PunRPC]
	public void RaiseFromMarket()
	{
		airship.RaiseFromMarket(null);
	}

	public void ForceUnlockDiscard()
	{
		// Drops every lock at once, however many were taken through lockedDiscard.
		this._discardLocks = 0;
	}
}

/// <summary>
/// Payload types for playerBidEvent and playerEliminatedEvent; AddSharedBonus raises the
/// elimination event with the player it removed.
/// </summary>
public class PlayerIntEvent : UnityEvent<Player, int> { }
public class PlayerEvent : UnityEvent<Player> { }
