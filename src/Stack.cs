/*
 * A pile that cards sit in; CardDisplay.StackHeight lifts a card by its place in cards. Declared
 * in the global namespace so that it wins over System.Collections.Stack in CardDisplay.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stack : MonoBehaviour {
	public List<CardDisplay> cards = new List<CardDisplay>();
}
