/*
 * Order effect holding only an integer discount; its OnPlayed just continues the queue.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Discount Effect", menuName = "Data/Effects/Discount Effect")]
public class PurchaseDiscountEffect : OrderEffect
{
    public int discount;
}
