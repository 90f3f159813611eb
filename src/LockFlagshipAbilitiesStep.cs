/*
 * Sets the locked flag on every option of the local player's flagship to state when the step
 * starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Lock Flagship Abilities", menuName = "Tutorial/Lock Flagship Abilities")]
public class LockFlagshipAbilitiesStep : TutorialStep
{
	public bool state;

	protected override void OnStarted()
	{		
		foreach(ConditionalOption option in Player.current.flagship.options)
		{
			option.locked = state;
		}
	}
}
