/*
 * Finds the first displayed phase option whose label text equals optionName and dismisses it. With
 * no match, nothing happens.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Dismiss Phase Option", menuName = "Tutorial/Dismiss Phase Option")]
public class DismissPhaseOptionStep : TutorialStep
{
	public string optionName;

	protected override void OnStarted()
	{
		foreach(ConditionalOptionDisplay option in Scene.data.phaseOptionsDisplay._displaying)
		{
			Debug.Log("Comparing option name " + option.label.text + " to " + optionName);
			// The comparison is against the visible label text, exact and case-sensitive.
			if (option.label.text == optionName)
			{
				Debug.Log("Matched - so deleting " + optionName);
				Scene.data.phaseOptionsDisplay.Dismiss(option.option);
				// Returning here leaves any later option with the same label still displayed.
				return;
			}
		}
	}
}
