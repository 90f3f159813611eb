/*
 * Shows a card's notification object while the card is examined in close-up and hides it again
 * when the card is dismissed.
 */
using UnityEngine;

public class NotificationCloseUp : CloseUp {
	protected override void OnCardExamined(CardDisplay cardDisplay) {
		cardDisplay.notification.gameObject.SetActive(true);
	}

	protected override void OnCardDismissed(CardDisplay cardDisplay) {
		cardDisplay.notification.gameObject.SetActive(false);
	}
}
