/*
 * Finds the first card named cardName in the step's player's hand and invokes its Play RPC on all
 * clients. Without a match, nothing is played.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AI Play Specific Card Step", menuName = "Tutorial/AI Play Specific Card Step")]
public class PlaySpecificCardFromHandStep : TutorialStep
{
	public string cardName;

	protected override void OnStarted()
	{
		foreach(CardDisplay display in player.hand.cards)
		{
			if(display.name == cardName)
			{
				(display as OrderDisplay).photonView.RPC("Play", Photon.Pun.RpcTarget.All);
				return;
			}
		}
	}
}
