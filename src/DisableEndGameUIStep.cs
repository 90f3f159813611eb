using UnityEngine;

[CreateAssetMenu(fileName = "Disable End Game UI Buttons", menuName = "Tutorial/Disable End Game UI Buttons")]
public class DisableEndGameUIStep : TutorialStep
{
	private RaceForTheThroneUI raceUI;

	protected override void OnStarted()
	{
		RaceForTheThronePhase phase = gameState.currentPhase as RaceForTheThronePhase;

		raceUI = phase.victoryUi;

		//Remove listeners to actions that would move to another phase
		raceUI.onFinishedDismissing.RemoveAllListeners();

		//Add listener to destroy this UI element
		raceUI.onFinishedDismissing.AddListener(DisposeUI);

		gameState.locked = false;
	}

	private void DisposeUI()
	{
		raceUI.onFinishedDismissing.RemoveListener(DisposeUI);
		Destroy(raceUI.gameObject);
	}
}
