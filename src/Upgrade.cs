/*
 * Upgrade asset: cost, bonuses, material and an optional effect. InitializeInstance binds it to an
 * order and replaces the effect with a clone from Instantiate before initializing it, so per-order
 * state lands on the clone rather than on the shared asset.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Upgrade", menuName = "Data/Upgrade")]
public class Upgrade : ScriptableObject {
	public int cost;
	public List<Bonus> bonuses = new List<Bonus>();
	public Material mat;
	public OrderEffect effect;
	public OrderDisplay owner;
	
	public void InitializeInstance(OrderDisplay order)
	{
		owner = order;
		if (effect)
		{
			effect = Instantiate(effect);
			effect.InitializeInstance(order);
		}
	}
}
