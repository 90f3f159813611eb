/*
 * Waits for the bid UI of the current bid phase to report a completed bid. It then submits the
 * configured bidAmount for the step's own player and marks the step finished.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AI Bid", menuName = "Tutorial/AI Bid")]
public class AIBidStep : TutorialStep
{
	public int bidAmount;
	public Phase calcBidPhase;

	private BidPhase bidPhase;
	private bool playerfinishedBidding;

	protected override void OnStarted()
	{
		bidPhase = gameState.currentPhase as BidPhase;
		// The handler unsubscribes itself on its first call, so only the next completed bid after
		// the step starts is acted on.
		bidPhase._ui.onCompleteBid += PlayerFinishedBidding;
	}

	private void PlayerFinishedBidding(int amount, Player biddingPlayer)
	{
		Debug.Log(biddingPlayer.name + " bid " + amount);

		if (bidPhase._ui)
		{
			bidPhase._ui.onCompleteBid -= PlayerFinishedBidding;
		}

		// The bid passed on is the serialized bidAmount, not the amount just reported by the UI.
		bidPhase.BidComplete(bidAmount, player);

		playerfinishedBidding = true;
	}

	public override bool finished
	{
		get
		{
			return playerfinishedBidding;
		}
	}
}
