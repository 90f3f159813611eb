/*
 * Has no start behaviour of its own and reports finished only while tutUI is null.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Next Tutorial Step", menuName = "Tutorial/Next Tutorial Step")]
public class NextStepAction : TutorialStep
{
	public override bool finished
	{
		get
		{
			return tutUI == null;
		}
	}
}
