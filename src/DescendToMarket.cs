/*
 * Button that takes the local player's camera down to the market and back, outside their own
 * purchase turn (the purchase phase hides it through the animator's "Visible" flag). While the
 * market is viewed, combat neither moves the camera nor offers plays.
 */
using UnityEngine;

public class DescendToMarket : MonoBehaviour
{
	public Animator descendAnimator;
	public Transform marketCamLoc;

	public bool isBeingViewed { get; private set; }

	private void Start()
	{
		descendAnimator.SetBool("Visible", true);
	}

	private void Update()
	{
		// A phase that sends the camera elsewhere ends the visit.
		if (isBeingViewed && Scene.data.mainCamMovement.curTarget != marketCamLoc)
			isBeingViewed = false;
	}

	public void Toggle()
	{
		if (Player.current == null)
			return;

		if (isBeingViewed)
		{
			isBeingViewed = false;
			Phase phase = Scene.data.gameState.currentPhase;
			Scene.data.mainCamMovement.MoveTo(phase ? phase.defaultZoom : Player.current.airship.mainCamLoc);
		}
		else if (descendAnimator.GetBool("Visible"))
		{
			isBeingViewed = true;
			Scene.data.mainCamMovement.MoveTo(marketCamLoc);
		}
	}
}
