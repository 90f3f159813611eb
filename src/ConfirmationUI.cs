/*
 * Asks the local player to confirm an action. Confirm runs onConfirmed; either answer closes it.
 */
using UnityEngine;
using TMPro;

public class ConfirmationUI : MonoBehaviour
{
	public TextMeshProUGUI confirmationLabel;

	public System.Action onConfirmed;

	public void Confirm()
	{
		onConfirmed?.Invoke();
		Destroy(gameObject);
	}

	public void Cancel()
	{
		Destroy(gameObject);
	}
}
