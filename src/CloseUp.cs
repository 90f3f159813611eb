/*
 * Holds cards up in front of the camera to be examined. Each close-up gives its cards its own
 * state type (card, deck or notification close-up), so dismissing a card lets it glide back to
 * wherever it was. Examining a card that is already held dismisses it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class CloseUp : MonoBehaviour {
	public CardDisplay.CardState.Type stateType = CardDisplay.CardState.Type.CardCloseUp;

	// -1 holds any number of cards; otherwise the oldest card makes way for a new one.
	public int maxToExamine = 1;

	public float cardSpacing = 1.2f;
	public float maxWidth = 6.0f;
	private const float cardZInterval = 0.005f;

	[HideInInspector]
	public List<CardDisplay> examiningCards = new List<CardDisplay>();

	public CloseUpEvent examineEvent = new CloseUpEvent();
	public CloseUpEvent dismissEvent = new CloseUpEvent();

	public void ExamineCard(CardDisplay card) {
		if (examiningCards.Contains(card)) {
			DismissCard(card);
			return;
		}

		while (maxToExamine != -1 && examiningCards.Count > 0 && examiningCards.Count >= maxToExamine) {
			DismissCard(examiningCards[0]);
		}

		examiningCards.Add(card);
		card.SetStateParent(stateType, transform);
		ArrangeCards();

		OnCardExamined(card);
		examineEvent.Invoke(this, card);
	}

	public void DismissCard(CardDisplay card) {
		if (!examiningCards.Remove(card))
			return;

		card.RemoveState(stateType);
		ArrangeCards();

		OnCardDismissed(card);
		dismissEvent.Invoke(this, card);
	}

	public void DismissAll(float delay = 0f) {
		List<CardDisplay> toDismiss = new List<CardDisplay>(examiningCards);

		if (delay > 0f) {
			StartCoroutine(DismissAfter(toDismiss, delay));
		} else {
			DismissCards(toDismiss);
		}
	}

	private IEnumerator DismissAfter(List<CardDisplay> toDismiss, float delay) {
		yield return new WaitForSeconds(delay);

		DismissCards(toDismiss);
	}

	private void DismissCards(List<CardDisplay> toDismiss) {
		foreach (CardDisplay card in toDismiss) {
			DismissCard(card);
		}
	}

	protected virtual void OnCardExamined(CardDisplay cardDisplay) { }

	protected virtual void OnCardDismissed(CardDisplay cardDisplay) { }

	private void ArrangeCards() {
		// A row centred on the close-up, squeezed to maxWidth; later cards lie in front.
		int count = examiningCards.Count;
		float spacing = count > 1 ? Mathf.Min(cardSpacing, maxWidth / (count - 1)) : 0f;

		for (int i = 0; i < count; i++) {
			CardDisplay.CardState state = examiningCards[i].GetState(stateType);
			state.targetPos = new Vector3((i - (count - 1) / 2.0f) * spacing, 0.0f, -cardZInterval * i);
			state.targetRot = Quaternion.identity;
		}
	}
}

public class CloseUpEvent : UnityEvent<CloseUp, CardDisplay> { }
