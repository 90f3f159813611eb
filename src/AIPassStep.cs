/*
 * Sets the step's player's turn arguments to "pass" on all clients, but only while a play-orders
 * phase is current.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Pass", menuName = "Tutorial/Pass")]
public class AIPassStep : TutorialStep
{
	protected override void OnStarted()
	{
		if(gameState.currentPhase as PlayOrdersPhase)
		{
			player.photonView.RPC("SetArgs", Photon.Pun.RpcTarget.All, "pass");
		}
	}
}
