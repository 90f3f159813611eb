/*
 * Sets the tutorial's current step index directly to skipToStep when this step starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skip to Step", menuName = "Tutorial/Skip to Step")]
public class SkipToStepAction : TutorialStep
{
	public int skipToStep;
	
	protected override void OnStarted()
	{
		Scene.data.tutorial.currentStep = skipToStep;
	}
}
