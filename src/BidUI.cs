/*
 * Bid entry for the local player: raise or lower the amount between zero and the crystals held.
 * The bid phase's done option calls CompleteBid, which reports the amount and closes the
 * panel.
 */
using UnityEngine;
using TMPro;

public class BidUI : MonoBehaviour
{
	public TextMeshProUGUI amountLabel;

	public System.Action<int, Player> onCompleteBid;

	private int _amount = 0;

	private void Start()
	{
		RefreshLabel();
	}

	public void IncreaseBid()
	{
		if (_amount < MaxBid)
			_amount++;
		RefreshLabel();
	}

	public void DecreaseBid()
	{
		if (_amount > 0)
			_amount--;
		RefreshLabel();
	}

	public void CompleteBid()
	{
		_amount = Mathf.Min(_amount, MaxBid);
		onCompleteBid?.Invoke(_amount, Player.current);
		Destroy(gameObject);
	}

	private int MaxBid
	{
		get { return Mathf.Max(Player.current.CrystalCount, 0); }
	}

	private void RefreshLabel()
	{
		amountLabel.text = _amount.ToString();
	}
}
