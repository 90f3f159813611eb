/*
 * Extends StatLabel with a reference to a single Bonus.
 */
using UnityEngine;
using TMPro;

public class BonusLabel : StatLabel
{
	public Bonus bonus;
}
