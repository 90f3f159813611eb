/*
 * Asset holding an ordered list of Card assets that makes up a deck.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New Deck", menuName = "Data/Deck")]
public class Deck : ScriptableObject
{
	public List<Card> cards = new List<Card>();
}
