/*
 * Shows a player's hand as a fan of cards around a pivot and keeps the ordered card list the same
 * on every client. The local player's hand is attached to the main camera; an opponent's hand is
 * attached to their airship once that airship exists. Inserting a card, either by a local drop
 * point or by an RPC index, takes it out of any deck, sets its hand state and redoes the fan.
 * Removing a card clears that state. ArrangeCards only writes target poses into each card's hand
 * state and leaves dragged cards where they are.
 */
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hand : MonoBehaviourPun {
	public Player owner { get; set; }

	public float angleRange = 35.0f;
	public float maxAngleInterval = 5.0f;
	public float distanceFromPivot = 5.0f;

	public Animator fanAnimator;

	public Transform cardPivot;
	public Transform cardLocation;

	public Transform cardsParent;

	public List<CardDisplay> cards = new List<CardDisplay>();

	public const float pcOfScreenOwned = 0.35f;

	public CloseUp cardCloseUp;
	public CloseUp deckCloseUp;
	public CloseUp notificationCloseUp;
	/// <summary>
	/// Each later card sits this much further along local z, so overlapping cards get distinct
	/// depths.
	/// </summary>
	private const float cardZInterval = 0.005f;

	private void OnPhotonInstantiate(PhotonMessageInfo info) {
	}

	[PunRPC]
	public void LoadHand(int ownerId) {
		// ownerId is a Photon view id, looked up to find the owning Player.
		owner = PhotonView.Find(ownerId).GetComponent<Player>();

		if (owner == Player.current) {
			transform.parent = Scene.data.mainCamera.transform;
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
		} else {
			StartCoroutine(WaitAndParentToAirship());
		}
	}

	/// <summary>
	/// Waits frame by frame for the owner and its airship. Only this opponent path assigns
	/// owner.hand.
	/// </summary>
	private IEnumerator WaitAndParentToAirship() {
		while (owner == null)
			yield return null;

		while (owner.airship == null)
			yield return null;

		owner.hand = this;
		transform.parent = owner.airship.opponentHandStart;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
	}

	public void InsertCardLocal(CardDisplay card, Vector2 screenPt) {
		// The insert index is the number of cards lying to the left of the dropped card: with
		// cards at local x -2, 0 and 3, a card dropped at x 1 goes to index 2.
		int index = 0;

		for (int i = 0; i < cards.Count; i++) {
			if (cards[i].transform.localPosition.x < card.transform.localPosition.x)
				index++;
		}

		InsertCardBase(card, index);

		if (card.BeingDragged) {
			Ray ray = Scene.data.mainCamera.ScreenPointToRay(screenPt);
			// A dragged card's target follows the pointer ray, at the pivot's local z distance
			// along it.
			card.GetState(CardDisplay.CardState.Type.Hand).targetPos = transform.InverseTransformPoint(ray.GetPoint(cardPivot.localPosition.z));
		}
	}

	[PunRPC]
	public void RPC_InsertCard(int addViewId, int atIndex) {
		CardDisplay card = PhotonView.Find(addViewId).GetComponent<CardDisplay>();
		InsertCardBase(card, atIndex);
	}

	public void InsertCardBase(CardDisplay card, int atIndex) {
		// The card leaves its deck first, so it is never listed in a deck and a hand at once.
		if (card.inDeck) {
			card.inDeck.RemoveCardFromDeck(card.photonView.ViewID);
		}

		Vector3 dir = Vector3.Normalize(card.transform.position - cardPivot.position);
		Vector3 straightenTo = card.FaceUp ? -cardPivot.forward : cardPivot.forward;

		CardDisplay.CardState state = card.GetState(CardDisplay.CardState.Type.Hand);
		// The starting rotation looks from the pivot toward the card's current position, so the
		// card turns from where it already is.
		Quaternion lookRot = Quaternion.LookRotation(dir, straightenTo);
		Quaternion localRot = Quaternion.Inverse(transform.rotation) * lookRot;
		state.targetRot = localRot;

		card.SetStateParent(CardDisplay.CardState.Type.Hand, cardsParent);

		// Remove before Insert lets a card already in the hand move without being duplicated;
		// atIndex counts positions after the removal.
		cards.Remove(card);
		cards.Insert(atIndex, card);

		card.inHand = this;
		card.tokenDisplay.SetActive(false);

		card.FaceUp = true;
		card.Show();

		// Cards this client owns get no shadow; other players' cards do.
		if (card.photonView.IsMine) {
			card.DisableShadow();
		} else {
			card.EnableShadow();
		}

		ArrangeCards();
	}

	public void RemoveCard(CardDisplay card) {
		RemoveCardBase(card);
	}

	[PunRPC]
	public void RemoveCard(int removeViewId) {
		CardDisplay card = null;

		for (int i = 0; i < cards.Count; i++) {
			if (cards[i].photonView.ViewID == removeViewId) {
				card = cards[i];
				break;
			}
		}

		if (card) {
			print("Removing card " + card.name + " from hand owned by player " + card.owner.photonView.ViewID);

			RemoveCardBase(card);
		}
	}

	private void RemoveCardBase(CardDisplay card) {
		cards.Remove(card);

		card.RemoveState(CardDisplay.CardState.Type.Hand);

		card.inHand = null;
		(card as OrderDisplay).locked = false;
		card.EnableShadow();
		card.tokenDisplay.SetActive(true);

		ArrangeCards();
	}

	public void ArrangeCards() {
		// With angleRange 35: five cards give 35/5 = 7, capped to 5, and halfNeg = 2.5 * 4 = 10,
		// so the cards sit at 10, 5, 0, -5 and -10 degrees. Ten cards give 3.5 each and halfNeg
		// 15.75. With no cards the loop does not run.
		float anglePer = Mathf.Min(angleRange / cards.Count, maxAngleInterval);
		float halfNeg = (anglePer / 2.0f) * (cards.Count - 1);

		Vector3 cardIntervalZ = new Vector3(0.0f, 0.0f, cardZInterval);

		// cardLocation is reset above the pivot on each call so that rotations from earlier
		// layouts do not build up.
		cardLocation.position = cardPivot.position + cardPivot.up * distanceFromPivot;
		cardLocation.localRotation = Quaternion.identity;

		cardLocation.RotateAround(cardPivot.position, cardPivot.forward, halfNeg);

		for (int i = 0; i < cards.Count; i++) {
			Vector3 straightenTo = cards[i].FaceUp ? -cardPivot.forward : cardPivot.forward;

			Quaternion lookRot = Quaternion.LookRotation(cardLocation.up, straightenTo);
			Quaternion localRot = Quaternion.Inverse(transform.rotation) * lookRot;

			Vector3 targetPos = cardLocation.localPosition + cardIntervalZ * i;
			Quaternion targetRot = localRot;

			// A dragged card keeps its current target but still takes its slot, because the
			// rotation step below runs for it as well.
			if (!cards[i].BeingDragged) {
				CardDisplay.CardState state = cards[i].GetState(CardDisplay.CardState.Type.Hand);
				state.targetPos = targetPos;
				state.targetRot = targetRot;
			}

			cardLocation.RotateAround(cardPivot.position, cardPivot.forward, -anglePer);
		}
	}

	public void DismissAllCloseups() {
		cardCloseUp.DismissAll();
		deckCloseUp.DismissAll();
		notificationCloseUp.DismissAll();
	}

	public void ToggleInput(bool state) {
		// Layer 2 is Unity's Ignore Raycast layer, so turning input off stops raycasts from
		// hitting hand cards; 0 is the Default layer.
		int layer = state ? 0 : 2;

		foreach (CardDisplay card in cards) {
			card.gameObject.layer = layer;
		}
	}
}
