using UnityEngine;

/* The inert table that represents the playing surface. */
public class Table : MonoBehaviour, IClickable
{
	public Collider col;

	public float panSpeed = 1f;
	public float zoomSpeed = 1f;
	public float minHeight = 1f;
	public float maxHeight = 100f;

	Vector2 _origClickPos;
	Vector3 _origPanPos;

	public CameraMovement camMovement;

	public void ClickDown(Vector2 screenPt, Vector3 pt) { }

	public void Click(Vector2 screenPt, Vector3 pt)
	{
		/* Clicking on the table is a quick way to dismiss any cards that may be examined. */
		if (Player.current.hand) {
			/* Give priority to the card close-up, then the deck close-up, then notifications. */
			CloseUp closeUp = Player.current.hand.cardCloseUp;
			if (closeUp.examiningCards.Count > 0) {
				closeUp.DismissAll();
			} else {
				closeUp = Player.current.hand.deckCloseUp;
				if (closeUp.examiningCards.Count > 0) {
					closeUp.examiningCards[0].inDeck.UnexamineDeck();
				} else {
					closeUp = Player.current.hand.notificationCloseUp;
					if (closeUp.examiningCards.Count > 0) {
						closeUp.DismissAll(0.2f);
					}

					if (camMovement.zoomedIn) {
						camMovement.MoveTo(Scene.data.gameState.currentPhase.defaultZoom);
					}
				}
			}

			Player.current.hand.ToggleInput(true);
		}
	}

	public void ClickUp(Vector2 screenPt, Vector3 pt) { }

	public void Drag(Vector2 screenPt, Vector3 worldPt, GameObject hoveringOver) { }

	public void DragStart(Vector2 screenPt, Vector3 worldPt) { }

	public void DragEnd(Vector2 screenPt, Vector3 worldPt, GameObject releasingOver) { }

	public void Scroll(Vector2 screenPt, Vector3 worldPt, Vector2 amount) { }
}
