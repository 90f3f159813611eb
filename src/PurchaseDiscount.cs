/*
 * Option asset that only stores a purchase discount amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Purchase Discount", menuName = "Data/Options/Purchase Discount")]
public class PurchaseDiscount : ConditionalOption
{
	public int discount;
}
