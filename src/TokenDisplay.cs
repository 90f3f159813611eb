/*
 * The tokens shown on a card lying on the table. Hand hides them while the card is held.
 */
using UnityEngine;

public class TokenDisplay : MonoBehaviour
{
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
