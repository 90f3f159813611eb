/// <summary>
/// Registers itself as its owner's defense deck, moves to the airship's defense-deck anchor, then
/// parents under the airship pivot while keeping that world pose.
/// </summary>
public class DefenseDeckDisplay : CombatDeckDisplay {
	protected override void OnInitialized() {
		owner.defenseDeck = this;

		transform.position = owner.airship.defenseDeckStart.position;
		transform.rotation = owner.airship.defenseDeckStart.rotation;

		transform.SetParent(owner.airship.pivot, true);
	}
}
