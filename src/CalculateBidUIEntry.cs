/*
 * One row of the bid results: a player's name and bid.
 */
using UnityEngine;
using TMPro;

public class CalculateBidUIEntry : MonoBehaviour
{
	public TextMeshProUGUI nameLabel;
	public TextMeshProUGUI bidLabel;

	public Player player { get; private set; }
	public int bid { get; private set; }

	public void PopulateForPlayer(Player bidder, int amount)
	{
		player = bidder;
		bid = amount;
		nameLabel.text = bidder.name;
		bidLabel.text = amount.ToString();
	}
}
