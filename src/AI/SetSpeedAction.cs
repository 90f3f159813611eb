/*
 * Chooses a speed setting by weighted roll and broadcasts it with the direction from the dial
 * centre to that setting's animator, then signals done.
 */
using System.Linq;
using UnityEngine;

namespace AI {

  [CreateAssetMenu(fileName = "Set Speed", menuName = "AI/Actions/Set Speed")]
  public class SetSpeedAction : AIAction {
    public float[] weightsPerSpeedInfo = new float[3];

    public override void Execute() {
      var speedInfoIndex = SelectSpeed();

      var speedDialPresentAngle = player.airship.speedDial.speedInfos[speedInfoIndex].animator.transform.position - player.airship.speedDial.transform.position;
      var presentAngle = Vector3.Normalize(speedDialPresentAngle);

      player.photonView.RPC("SetSpeed", Photon.Pun.RpcTarget.All, speedInfoIndex, presentAngle);
      player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "done");
    }

    protected virtual int SelectSpeed() {
      // Weights 1, 1 and 2 sum to 4; a roll of 2.5 passes running sums 1 and 2 and picks index 2.
      var roll = Random.Range(0f, weightsPerSpeedInfo.Sum());

      var runningSum = 0f;

      for(var i = 0; i < player.airship.speedDial.speedInfos.Count; i++) {
        runningSum += weightsPerSpeedInfo[i];
        if(runningSum >= roll)
          return i;
      }

      // Fallback when no running sum reaches the roll.
      return 0;
    }

  }
}
