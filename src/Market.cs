/*
 * Runs the shared card market: columns of face-up cards drawn from one market deck, plus a paid
 * replacement of a whole row or column. Start loads the starting cards into the deck and then ties
 * the local player's shared-bonus changes to showing or hiding the replacement options. A
 * replacement is confirmed in a dialog, each card is swapped through a ReplaceCard RPC on every
 * client, and the local player pays crystals through bonus RPCs. Once a replacement is made,
 * discardedRowColThisTurn stops ShowMarketOptions from opening the market UI.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Market : MonoBehaviourPun {
	public List<CardDisplay> startingCards = new List<CardDisplay>();
	public DeckDisplay deck;

	public List<MarketColumn> columns = new List<MarketColumn>();

	public MarketUI ui;

	public ConfirmationUI replaceRowConfirmationPrefab;
	public bool discardedRowColThisTurn { get; set; }

	/// <summary>
	/// One price in crystals covers both row and column replacement.
	/// </summary>
	public const int replaceRowCost = 8;
	public const string backName = "Market Back";

	public BonusLabel crystalCounter;

	/// <summary>
	/// Each starting card waits until its Card is assigned and is then appended to the end of the
	/// deck in list order.
	/// </summary>
	private IEnumerator Start() {
		StartCoroutine(InitializeCrystalCounter());

		foreach (CardDisplay card in startingCards) {
			while (!card.Card) {
				yield return null;
			}

			deck.AddCardToDeckInstantly(card.photonView.ViewID, deck.cards.Count);
		}

		// Waits until the deck holds at least the starting count, then subscribes to the local
		// player's bonus changes once.
		while (deck.cards.Count < startingCards.Count) {
			yield return null;
		}

		while (Player.current == null) {
			yield return null;
		}

		Player.current.sharedBonusesChanged.AddListener(CheckIfCanReplaceRows);
	}

	private IEnumerator InitializeCrystalCounter() {
		while (Scene.data.bonusList == null) {
			yield return null;
		}

		while (Player.current == null) {
			yield return null;
		}

		while (Player.current.airship == null) {
			yield return null;
		}

		crystalCounter.bonus = Scene.data.bonusList.crystalsBonus;
		Player.current.airship.constantCounters.Add(crystalCounter);
	}

	/// <summary>
	/// Returns null when no column holds the card.
	/// </summary>
	public MarketColumn GetCardColumnOwner(CardDisplay display) {
		foreach (MarketColumn column in columns) {
			if (column.Contains(display)) {
				return column;
			}
		}

		return null;
	}


	[PunRPC]
	public void RemoveCard(int viewId) {
		// Every column is asked to remove the card, and columns that do not hold it ignore the
		// request.
		CardDisplay card = PhotonView.Find(viewId).GetComponent<CardDisplay>();

		foreach (MarketColumn column in columns) {
			column.RemoveCard(card);
		}
	}

	[PunRPC]
	public void ReplaceCard(int viewId) {
		CardDisplay card = PhotonView.Find(viewId).GetComponent<CardDisplay>();

		for (int i = 0; i < columns.Count; i++) {
			// The slot is remembered before removal, so the card goes back to deck index 0 and the
			// same slot is refilled from the deck's top card.
			int index = columns[i].IndexOf(card);

			if (index != -1) {
				columns[i].RemoveCard(card);
				deck.AddCardToDeck(viewId, 0);
				columns[i].AddCardToIndex(index);
			}
		}
	}

	/// <summary>
	/// In each column the last slot's card goes back to deck index 0, and the rest shift down and
	/// refill.
	/// </summary>
	public void ShiftDown() {
		for (int i = 0; i < columns.Count; i++) {
			int index = columns[i].cards.Length - 1;
			CardDisplay card = columns[i].cards[index];

			columns[i].RemoveCardAt(index);
			deck.AddCardToDeck(card.photonView.ViewID, 0);
			columns[i].ShiftCards();
		}
	}

	[PunRPC]
	public void Regenerate() {
		foreach (MarketColumn column in columns) {
			column.ShiftCards();
		}
	}

	public void DiscardRowWithConfirmation(int row) {
		// No dialog opens while a card or deck close-up is showing.
		if (Player.current.hand.cardCloseUp.examiningCards.Count > 0)
			return;
		if (Player.current.hand.deckCloseUp.examiningCards.Count > 0)
			return;

		ConfirmationUI confirm = Instantiate(replaceRowConfirmationPrefab);
		confirm.transform.SetParent(Scene.data.mainCanvas.transform, false);

		confirm.confirmationLabel.text = "Really replace row for " + replaceRowCost + " crystals?";
		confirm.onConfirmed = () => {
			// The elevator is checked when the player confirms, not when the dialog opens, so
			// nothing happens if the market has been raised in the meantime.
			if (Player.current.airship.marketElevator.descended) DiscardRow(row);
		};
	}

	public void DiscardColumnWithConfirmation(int col) {
		if (Player.current.hand.cardCloseUp.examiningCards.Count > 0)
			return;
		if (Player.current.hand.deckCloseUp.examiningCards.Count > 0)
			return;

		ConfirmationUI confirm = Instantiate(replaceRowConfirmationPrefab);
		confirm.transform.SetParent(Scene.data.mainCanvas.transform, false);

		confirm.confirmationLabel.text = "Really replace column for " + replaceRowCost + " crystals?";
		confirm.onConfirmed = () => {
			if (Player.current.airship.marketElevator.descended) DiscardColumn(col);
		};
	}

	/// <summary>
	/// Sends one ReplaceCard per column for the given row and skips empty slots; the cost is paid
	/// once for the whole row.
	/// </summary>
	public void DiscardRow(int row) {
		foreach (MarketColumn column in columns) {
			CardDisplay card = column.cards[row];

			if (card) {
				photonView.RPC("ReplaceCard", RpcTarget.All, card.photonView.ViewID);
			}
		}

		PayForRowReplacement();

		discardedRowColThisTurn = true;
		ui.Exit();
	}

	public void DiscardColumn(int col) {
		MarketColumn column = columns[col];

		// Works from the last slot to the first, and the cost is again paid once.
		for (int i = column.cards.Length - 1; i > -1; i--) {
			CardDisplay card = column.cards[i];

			if (card) {
				photonView.RPC("ReplaceCard", RpcTarget.All, card.photonView.ViewID);
			}
		}

		PayForRowReplacement();

		discardedRowColThisTurn = true;
		ui.Exit();
	}

	private void PayForRowReplacement() {
		// Adds -8 crystals to the shared bonuses on every client, then has all clients rebuild
		// their bonus displays.
		Player.current.photonView.RPC("AddSharedBonus", RpcTarget.All, Scene.data.bonusList.crystalsBonus.Index, -replaceRowCost);
		Player.current.photonView.RPC("RegenerateBonuses", RpcTarget.All);
	}

	public void CheckIfCanReplaceRows() {
		// Only reacts during the buy-and-replace phase.
		if (Scene.data.gameState.currentPhase is BuyReplaceOrdersPhase) {
			if (CanAffordToReplaceRow) {
				ShowMarketOptions();
			} else {
				HideMarketOptions();
			}
		}
	}

	public void ShowMarketOptions() {
		if (discardedRowColThisTurn) {
			Debug.Log("Already discarded row this turn.  No market options today, sorry! " + Time.time);
			return;
		}

		if (!CanAffordToReplaceRow) {
			Debug.Log("Can't afford to replace any rows in the market today, sorry! " + Time.time);
			return;
		}

		ui.Enter();
	}

	public void HideMarketOptions() {
		ui.Exit();
	}

	public void OnCraftedCard(OrderDisplay card) {
		// After a craft, closes the market UI if the remaining crystals no longer cover a
		// replacement.
		if (!CanAffordToReplaceRow) {
			ui.Exit();
		}
	}

	public bool CanAffordToReplaceRow {
		get {
			// For example, 7 shared crystals give false and 8 give true.
			return Player.current.GetBonusCount(Scene.data.bonusList.crystalsBonus, Player.current.sharedBonuses) >= replaceRowCost;
		}
	}
}
