/*
 * Option asset that only stores an extra crystal count.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Extra Crystals on Discard", menuName = "Data/Options/Extra Crystals on Discard")]
public class ExtraCrysOnDiscard : ConditionalOption
{
	public int extraCrystals;
}
