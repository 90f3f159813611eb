/*
 * Lowers and raises a market platform through the animator's Descend bool, which also serves as
 * its descended state. A single callback runs the next time FinishedMoving reports that the
 * movement is done.
 */
using Photon.Pun;
using UnityEngine;

public class MarketElevator : MonoBehaviour {
	public Animator animator;

	public bool descended {
		get {
			return animator.GetBool("Descend");
		}
	}

	private System.Action _onFinishedMoving;
	public System.Action onFinishedMoving {
		get {
			return _onFinishedMoving;
		}
		set {
			_onFinishedMoving = value;

			// The log reads the grandparent's name, so the object needs at least two parents in
			// the hierarchy.
			print("On finished moving was set on " + transform.parent.parent.gameObject.name + "... " + Time.time);

			if (value == null) {
				print("... to null! " + Time.time);
			}
		}
	}

	public void Load(Transform t) {
		t.SetParent(transform);
	}

	public void Descend() {
		animator.SetBool("Descend", true);
		print("Market descending on " + transform.parent.parent.gameObject.name + " " + Time.time);
	}

	public void Ascend() {
		animator.SetBool("Descend", false);
		print("Market ascending on " + transform.parent.parent.gameObject.name + " " + Time.time);
	}

	public void FinishedMoving() {
		print("Finished moving market elevator on " + transform.parent.parent.gameObject.name + " " + Time.time);

		if (onFinishedMoving != null) {
			print("Firing finished moving event on " + transform.parent.parent.gameObject.name + " " + Time.time);

			// The callback is cleared before it runs, so the action can register a new callback
			// without having it erased.
			var action = onFinishedMoving;
			onFinishedMoving = null;
			action();
		}
	}
}
