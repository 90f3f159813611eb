/*
 * Sets locked to state on every scene option whose name contains the name of optionToSet.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Lock Default Ability", menuName = "Tutorial/Lock Default Ability")]
public class LockDefaultAbilityStep : TutorialStep
{
	public ConditionalOption optionToSet;
	public bool state;

	protected override void OnStarted()
	{
		foreach(ConditionalOption option in Scene.data.optionsList.options)
		{
			// This is a substring match: an option named "Attack Plus" would match an optionToSet
			// named "Attack".
			if(option.name.Contains(optionToSet.name))
			{
				Debug.Log("Locking option " + option.name);
				option.locked = state;
			}
		}
	}
}
