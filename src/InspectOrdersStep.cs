/*
 * Counts close-up dismissals in the local hand and finishes once ordersToInspect dismissals have
 * been counted. At that moment it closes any close-ups that are still open.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Inspect Orders Step", menuName = "Tutorial/Inspect Orders Step")]
public class InspectOrdersStep : TutorialStep
{
	public int ordersToInspect;
	/// <summary>
	/// Every dismiss event heard while the listener is attached adds one, whichever card it was
	/// for.
	/// </summary>
	private int ordersInspected = 0;

	protected override void OnStarted()
	{
		Player.current.hand.cardCloseUp.dismissEvent.AddListener(ExaminedCard);
	}

	protected override void OnFinished()
	{
		Player.current.hand.cardCloseUp.dismissEvent.RemoveListener(ExaminedCard);
	}

	private void ExaminedCard(CloseUp closeUp, CardDisplay card)
	{
		ordersInspected++;
	}

	public override bool finished
	{
		get
		{
			// If ordersToInspect is zero or below, the step finishes on its first check.
			if (ordersInspected >= ordersToInspect)
			{
				Player.current.hand.cardCloseUp.DismissAll(0f);
				return true;
			}

			return false;
		}
	}
}
