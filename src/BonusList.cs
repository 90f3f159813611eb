/*
 * Asset holding a list of bonuses, plus named fields that also point at bonuses in that list.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Bonus List", menuName = "Data/Bonus List")]
public class BonusList : ScriptableObject
{
	public List<Bonus> bonuses = new List<Bonus>();

	/* The same assets as in bonuses. */
	public Bonus crystalsBonus, hullBonus, reputationBonus, accuracyBonus, agilityBonus, firepowerBonus, shieldBonus;
}
