using UnityEngine;

namespace AI {
  [CreateAssetMenu(fileName = "Play For Crystals Action", menuName = "AI/Actions/Play For Crystals Action")]
  public class PlayForCrystalsAction : PlayAction {
    protected override void Play() {
    }
  }
}
