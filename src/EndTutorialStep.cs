using UnityEngine;
using UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "End Tutorial", menuName = "Tutorial/End Tutorial")]
public class EndTutorialStep : TutorialStep
{
	public string menuSceneName;

	protected override void OnStarted()
	{
		SceneManager.LoadScene(menuSceneName);
	}
}
