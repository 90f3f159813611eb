/*
 * Loading indicator. The animator's "Toggle" flag says whether it is showing; once a caller has
 * set it (the animator calls Toggled), the label (on a child object) is only shown while it is on.
 * A label whose animator was never set (Matchmaker's messages) stays shown.
 */
using UnityEngine;
using TMPro;

public class Builder : MonoBehaviour
{
	public TextMeshProUGUI label;
	public Animator animator;

	private bool _toggled;

	public void Toggled()
	{
		_toggled = true;
	}

	private void LateUpdate()
	{
		bool showing = !_toggled || animator.GetBool("Toggle");
		if (label.gameObject != gameObject && label.gameObject.activeSelf != showing)
			label.gameObject.SetActive(showing);
	}
}
