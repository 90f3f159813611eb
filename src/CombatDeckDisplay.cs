/*
 * The attack and defense decks, where played orders lie face up so that they can be examined.
 * Orders in them stay put: they are not dragged back to the hand.
 */
public class CombatDeckDisplay : DeckDisplay {
	private void Awake() {
		// Nothing sends SetFaceUp to these decks, and the subclasses skip the base OnInitialized.
		faceUp = true;
	}

	public override bool CanDraw() {
		return false;
	}
}
