/*
 * Option asset with a discount usable maxUses times; DiscardMarketCard advances and resets used.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Replace Upgrade Discount", menuName = "Data/Options/Replace Upgrade Discount")]
public class ReplaceUpgradeDiscount : ConditionalOption
{
	public int discount;
	public int maxUses;

	public int used { get; set; }
}
