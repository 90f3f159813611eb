/// <summary>
/// On its first shuffle only, fills every market column from this deck; players can never draw from
/// it.
/// </summary>
public class MarketDeckDisplay : DeckDisplay {
	private bool _initialized = false;

	protected override void OnShuffled() {
		if (_initialized)
			return;

		foreach (MarketColumn column in Scene.data.market.columns) {
			column.Initialize();
		}

		_initialized = true;
	}

	public override bool CanDraw() {
		return false;
	}
}
