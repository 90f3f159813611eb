/*
 * Records which cards in the local hand are named in cardsToPlayNames when the step starts. The
 * step then finishes once those cards have left the hand: all of them under And, at least one
 * under Or.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "Wait To Play Specific Card", menuName = "Tutorial/Wait To Play Specific Card")]
public class PlaySpecificCardStep : TutorialStep
{
	public List<string> cardsToPlayNames;

	public enum Comparison
	{
		And, Or
	}

	public Comparison andOr = Comparison.And;

	/// <summary>
	/// Filled once in OnStarted, so a card with a listed name that reaches the hand later is not
	/// tracked.
	/// </summary>
	private List<OrderDisplay> ordersToPlay = new List<OrderDisplay>();

	protected override void OnStarted()
	{
		foreach(CardDisplay display in Player.current.hand.cards)
		{
			if(cardsToPlayNames.Contains(display.name))
			{
				ordersToPlay.Add((display as OrderDisplay));
			}
		}
	}
	
	public override bool finished
	{
		get
		{
			int inHand = 0;
			foreach(OrderDisplay display in ordersToPlay)
			{
				if(display.inHand)
				{
					inHand++;
				}
			}

			if(andOr == Comparison.And)
			{
				return inHand == 0;
			}
			else
			{
				// Example: with three tracked cards and one played, inHand is 2, and 2 < 3, so Or
				// finishes while And still needs 0. With no tracked cards, And finishes at once
				// and Or never does.
				return inHand < ordersToPlay.Count;
			}
		}
	}
}
