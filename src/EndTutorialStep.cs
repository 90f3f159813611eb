/*
 * Leaves the game through Scene.ExitGame as soon as the step starts.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "End Tutorial", menuName = "Tutorial/End Tutorial")]
public class EndTutorialStep : TutorialStep
{
	protected override void OnStarted()
	{
		Scene.ExitGame();
	}
}
