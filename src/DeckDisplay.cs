/*
 * A pile of cards on the table. cards[0] is the bottom and the last entry the top. Every client
 * keeps the same list: the RPCs and Draw run everywhere, and Shuffle uses the shared seed. Cards
 * glide to their InDeck pose, which stacks them by index, face down unless the deck is face up.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class DeckDisplay : MonoBehaviourPun {
	public Player owner { get; set; }

	public List<CardDisplay> cards = new List<CardDisplay>();
	public bool faceUp = false;

	private bool _locked = false;
	private System.Random _random;

	[PunRPC]
	public void LoadDeck(int ownerViewId) {
		Player newOwner = PhotonView.Find(ownerViewId).GetComponent<Player>();

		// The order deck is sent LoadDeck twice.
		if (newOwner == owner)
			return;

		owner = newOwner;
		StartCoroutine(WaitAndInitialize());
	}

	private IEnumerator WaitAndInitialize() {
		// The subclasses place the deck on the owner's airship.
		while (owner.airship == null)
			yield return null;

		OnInitialized();
	}

	protected virtual void OnInitialized() { }

	protected virtual void OnShuffled() { }

	protected virtual void OnWantsToDrawCard() { }

	protected virtual void OnCardAddedToDeck(CardDisplay card) { }

	public virtual bool CanDraw() {
		return !_locked;
	}

	public void Lock(bool locked) {
		_locked = locked;
	}

	[PunRPC]
	public void AddCardToDeck(int viewId, int index) {
		AddCardBase(PhotonView.Find(viewId).GetComponent<CardDisplay>(), index, false);
	}

	[PunRPC]
	public void AddCardToDeckInstantly(int viewId, int index) {
		AddCardBase(PhotonView.Find(viewId).GetComponent<CardDisplay>(), index, true);
	}

	private void AddCardBase(CardDisplay card, int index, bool instantly) {
		if (card.inHand)
			card.inHand.RemoveCard(card);
		if (card.inDeck)
			card.inDeck.RemoveCardFromDeck(card.photonView.ViewID);

		index = Mathf.Clamp(index, 0, cards.Count);
		cards.Insert(index, card);

		card.inDeck = this;
		card.FaceUp = faceUp;
		card.SetStateParent(CardDisplay.CardState.Type.InDeck, transform);

		RegenerateDeck();

		CardDisplay.CardState state = card.GetState(CardDisplay.CardState.Type.InDeck);
		if (instantly && card.CurrentState == state) {
			card.SetPosition(state.targetPos);
			card.SetRotation(state.targetRot);
		}

		OnCardAddedToDeck(card);
	}

	[PunRPC]
	public void RemoveCardFromDeck(int viewId) {
		// Local calls and RPCs interleave, so the card may already be gone.
		for (int i = 0; i < cards.Count; i++) {
			if (cards[i].photonView.ViewID == viewId) {
				RemoveCardBase(i);
				return;
			}
		}
	}

	public CardDisplay RemoveCardBase(int index) {
		CardDisplay card = cards[index];
		cards.RemoveAt(index);

		if (card.BeingExaminedInDeck)
			Player.current.hand.deckCloseUp.DismissCard(card);
		card.inDeck = null;
		card.RemoveState(CardDisplay.CardState.Type.InDeck);

		RegenerateDeck();

		return card;
	}

	public CardDisplay TopCardRaw {
		get {
			if (cards.Count == 0)
				return null;

			return cards[cards.Count - 1];
		}
	}

	public CardDisplay Draw() {
		// Runs on every client, so every client draws the same card.
		if (_locked)
			return null;

		OnWantsToDrawCard();

		CardDisplay card = TopCardRaw;
		if (card == null)
			return null;

		RemoveCardFromDeck(card.photonView.ViewID);
		owner.hand.InsertCardBase(card, owner.hand.cards.Count);

		return card;
	}

	[PunRPC]
	public void SetShuffleSeed(int seed) {
		_random = new System.Random(seed);
		Shuffle();
	}

	public void Shuffle() {
		cards = cards.Shuffle(_random);
		RegenerateDeck();

		OnShuffled();
	}

	[PunRPC]
	public void SetFaceUp(bool isFaceUp) {
		faceUp = isFaceUp;

		foreach (CardDisplay card in cards) {
			card.FaceUp = isFaceUp;
		}

		RegenerateDeck();
	}

	public void RegenerateDeck() {
		for (int i = 0; i < cards.Count; i++) {
			CardDisplay.CardState state = cards[i].GetState(CardDisplay.CardState.Type.InDeck);
			state.targetPos = Vector3.up * CardDisplay.sitHeight * (i + 1);
			state.targetRot = cards[i].FaceUp ? Quaternion.identity : Quaternion.Euler(0, 0, 180);
		}
	}

	public void ExamineDeck() {
		CloseUp closeUp = Player.current.hand.deckCloseUp;
		closeUp.DismissAll();

		for (int i = cards.Count - 1; i > -1; i--) {
			closeUp.ExamineCard(cards[i]);
		}
	}

	public void UnexamineDeck() {
		CloseUp closeUp = Player.current.hand.deckCloseUp;

		foreach (CardDisplay card in new List<CardDisplay>(cards)) {
			closeUp.DismissCard(card);
		}
	}
}
