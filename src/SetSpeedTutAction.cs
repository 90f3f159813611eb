/*
 * Sets the step's player's speed to the dial entry at setAISpeedIndex, over RPC, then limits the
 * local player to one speed. The local confirm button is shown only while the dial points at
 * allowedSpeedForPlayer. The step finishes when the local dial reports a confirmation, and
 * OnFinished removes both listeners.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Set Speed Tut Step", menuName = "Tutorial/Set Speed Tut Step")]
public class SetSpeedTutAction : TutorialStep
{
	public Phase speedPhase;
	public Speed allowedSpeedForPlayer;
	public int setAISpeedIndex;

	bool speedSet = false;

	protected override void OnStarted()
	{
		// This is the unit direction from the dial's centre to the chosen speed entry, and it is
		// sent along with the index.
		Vector3 normalFromAirshipToSelectedSpeed = Vector3.Normalize(player.airship.speedDial.speedInfos[setAISpeedIndex].animator.transform.position - player.airship.speedDial.transform.position);
		player.photonView.RPC("SetSpeed", Photon.Pun.RpcTarget.All, setAISpeedIndex, normalFromAirshipToSelectedSpeed);

		Player.current.airship.speedDial.setSpeedEvent.AddListener(SpeedChanged);
		Player.current.airship.speedDial.confirmSpeedEvent.AddListener(SpeedConfirmed);
	}

	void SpeedChanged(SpeedDial dial)
	{
		//Player should only be able to select one speed
		if (dial._pointingAtInfo.speed.name != allowedSpeedForPlayer.name)
		{
			// Speeds are compared by name, so a different Speed asset with the same name also
			// counts as allowed.
			dial.confirmationButton.gameObject.SetActive(false);
			return;
		}

		dial.confirmationButton.gameObject.SetActive(true);
	}

	void SpeedConfirmed(SpeedDial dial)
	{
		// Any confirmation finishes the step, because the button is only visible at the allowed
		// speed.
		speedSet = true;
	}

	public override bool finished
	{
		get
		{
			return speedSet;
		}
	}

	protected override void OnFinished()
	{
		// Both listeners added in OnStarted are removed here, so later dial events no longer reach
		// this step.
		Player.current.airship.speedDial.setSpeedEvent.RemoveListener(SpeedChanged);
		Player.current.airship.speedDial.confirmSpeedEvent.RemoveListener(SpeedConfirmed);
	}
}
