/*
 * Hides the confirm button of the local player's speed dial, so the chosen speed cannot be
 * confirmed for now.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Disable Speed Confirmation", menuName = "Tutorial/Disable Speed Confirmation")]
public class DisableSpeedConfirmStep : TutorialStep
{
	protected override void OnStarted()
	{
		Player.current.airship.speedDial.confirmationButton.gameObject.SetActive(false);
	}
}
