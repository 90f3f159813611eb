using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Clickable hook: Prime stores one callback, replacing any earlier one, and a pointer click calls
/// it only while primed. Enable and Disable switch the attached collider on or off.
/// </summary>
public class SelectionTrigger : MonoBehaviour, IPointerClickHandler {
	public Collider trigger;
	private Action onClicked;

	public void OnPointerClick(PointerEventData evt) {
		onClicked?.Invoke();
	}

	public void Prime(Action callbackOnClick) {
		onClicked = callbackOnClick;
	}

	public void Unprime() {
		onClicked = null;
	}

	public void Enable() {
		trigger.enabled = true;
	}
	public void Disable() {
		trigger.enabled = false;
	}
}
