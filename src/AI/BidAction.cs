/*
 * Picks a random crystal bid for the AI and hands it straight to the current bid phase as the AI's
 * finished bid.
 */
using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Bid", menuName = "AI/Actions/Bid")]
  public class BidAction : AIAction {
    public int bidMin;
    public int bidMax;
    public override void Execute() {
      var myPhase = gameState.currentPhase as BidPhase;
      // Integer Random.Range excludes bidMax, so 2 and 5 draw 2 to 4; the Min then caps the bid at
      // the crystals owned.
      var bid = Mathf.Min(Random.Range(bidMin, bidMax), player.CrystalCount);
      Debug.Log("AI telling bid phase that it's finished bidding " + bid + " crystals for player " + player.photonView.ViewID);
      myPhase.BidComplete(bid, player);
    }
  } // BidAction
} // AI
