using System.Collections;
using UnityEngine;

public class AdvisorDisplay : BlankDisplay
{
    protected override void Initialize()
    {
        base.Initialize();
		StartCoroutine(WaitForAirshipToExist());
    }

	protected override void OnLoadCard()
    {
        base.OnLoadCard();
	    owner.advisor = this;
    }

    private IEnumerator WaitForAirshipToExist()
    {
		while (owner == null) yield return null;

        // Not sure why this does not work with just the owner, but it does not.
        while (owner.airship == null) yield return null;
        transform.position = owner.airship.advisorStart.position;
        transform.rotation = owner.airship.advisorStart.rotation;

        SetStateParent(CurrentState.type, owner.airship.pivot);
        SetPosition(transform.localPosition); // Hack: Recalculates local position
		SetRotation(transform.localRotation); // Hack: Recalculates local rotation
    }
}
