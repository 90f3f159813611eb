using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Tutorial", menuName = "Tutorial/Tutorial")]
public class Tutorial : ScriptableObject
{
	public List<TutorialStep> steps = new List<TutorialStep>();
	public TutorialUI narratorPrefab;

	/* Index of the step to run next: the runner moves on by one unless the running step set it
	 * (SkipToStepAction). */
	public int currentStep { get; set; }

	/* Runs as a coroutine on a scene object (Scene.data): each step, a fresh copy, starts, is
	 * waited on until finished, then finishes; at most one step starts per frame. */
	public IEnumerator Run()
	{
		GameState gameState = Scene.data.gameState;

		/* Begin once every board is set up and the first phase has started. */
		while (Player.current == null ||
			!Scene.data.players.TrueForAll(p => p.finishedSettingUp) ||
			gameState.currentPhase == null ||
			gameState.currentPhase is WaitForPlayersPhase) {
			yield return null;
		}

		Player ai = Scene.data.players.Find(p => p is AIPlayer);
		currentStep = 0;

		while (currentStep >= 0 && currentStep < steps.Count) {
			int index = currentStep;
			TutorialStep step = Instantiate(steps[index]);
			Debug.Log("Tutorial step " + index + ": " + steps[index].name);

			step.StartStep(gameState, ai, narratorPrefab);

			while (!step.finished) {
				yield return null;
			}

			step.FinishStep();

			if (currentStep == index) {
				currentStep++;
			}

			yield return null;
		}
	}
}
