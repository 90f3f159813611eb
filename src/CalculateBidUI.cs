/*
 * Bid results: one row per player and the winner's line. Acknowledging reports to the phase and
 * closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class CalculateBidUI : MonoBehaviour
{
	public RectTransform entryLayout;
	public CalculateBidUIEntry entryPrefab;
	public TextMeshProUGUI resultLabel;

	public System.Action acknowledgedEvent;

	private List<CalculateBidUIEntry> _entries = new List<CalculateBidUIEntry>();

	public List<CalculateBidUIEntry> entries
	{
		get { return _entries; }
	}

	public void AddEntry(Player player, int bid)
	{
		CalculateBidUIEntry entry = Instantiate(entryPrefab);
		entry.transform.SetParent(entryLayout, false);
		entry.PopulateForPlayer(player, bid);
		_entries.Add(entry);
	}

	public void Acknowledge()
	{
		acknowledgedEvent?.Invoke();
		Destroy(gameObject);
	}
}
