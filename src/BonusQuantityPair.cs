/// <summary>
/// Serializable pairing of a bonus with an integer amount, editable in the inspector.
/// </summary>
[System.Serializable]
public class BonusQuantityPair
{
	public Bonus bonus;
	public int value;
}
