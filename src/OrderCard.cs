/*
 * Card asset for an order: its upgrades and slots are set in data, and when instanced for a player
 * its bonus list is rebuilt from the bonuses of all its upgrades.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Card", menuName = "Data/Order")]
public class OrderCard : Card {
	public enum Slot {
		Top,
		Middle,
		Bottom
	}

	public List<Upgrade> upgrades = new List<Upgrade>();
	public List<Slot> slots = new List<Slot>();

	public List<Bonus>	bonuses = new List<Bonus>();

    public override void InitializeInstance(Player newOwner)
    {
		base.InitializeInstance(newOwner);
        CalculateBaseBonuses();
    }

    /// <summary>
    /// Starts from an empty list each time, so calling it again does not accumulate; null upgrades
    /// and null bonuses are skipped, and a bonus appearing in two upgrades is added twice.
    /// </summary>
    public void CalculateBaseBonuses() {
		bonuses = new List<Bonus>();
		foreach (Upgrade upgrade in upgrades) {
			if (upgrade) {
				foreach (Bonus bonus in upgrade.bonuses) {
					if (bonus)
						bonuses.Add(bonus);
				}
			}
		}
	}
}
