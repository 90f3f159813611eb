/*
 * Asks the local player to confirm an action. Confirm runs onConfirmed; either answer closes it.
 */
using UnityEngine;
using TMPro;

public class ConfirmationUI : MonoBehaviour
{
	public TextMeshProUGUI confirmationLabel;

	public System.Action onConfirmed;

	private bool _answered = false;

	public void Confirm()
	{
		if (_answered)
			return;

		_answered = true;
		onConfirmed?.Invoke();
		Destroy(gameObject);
	}

	public void Cancel()
	{
		_answered = true;
		Destroy(gameObject);
	}
}
