/*
 * Locks the game state and shows the end titles. It then creates the victory UI from
 * victoryUiPrefab under the main canvas and initialises it.
 */
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Total War Phase", menuName = "Phases/Total War Phase")]
public class TotalWarPhase : Phase
{
	public TotalWarUI victoryUiPrefab;
	
	public override void StartPhase()
	{
		GameState.locked = true;

		Debug.Log("starting total war phase");
		Prompt.DisplayTitle("Total War");
		Prompt.DisplaySubtitle("Is Over!");

		TotalWarUI victoryUi = Instantiate(victoryUiPrefab);
		// Passing false to SetParent keeps the prefab's local layout instead of preserving its
		// world position.
		victoryUi.transform.SetParent(Scene.data.mainCanvas.transform, false);
		victoryUi.InitializeInstance();
	}
}
