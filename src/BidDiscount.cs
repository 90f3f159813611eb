/*
 * ConditionalOption subclass that adds only an integer discount, set per asset.
 */
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Bid Discount", menuName = "Data/Options/Bid Discount")]
public class BidDiscount : ConditionalOption
{
    public int discount;
}
