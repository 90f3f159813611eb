/*
 * Loading indicator. The animator's "Toggle" flag says whether it is showing; once a caller has
 * turned it on, the label (on a child object) is only shown while it is. A label whose animator was
 * never turned on (Matchmaker's messages) stays shown.
 */
using UnityEngine;
using TMPro;

public class Builder : MonoBehaviour
{
	public TextMeshProUGUI label;
	public Animator animator;

	private bool _toggled;

	private void LateUpdate()
	{
		_toggled |= animator.GetBool("Toggle");
		bool showing = !_toggled || animator.GetBool("Toggle");
		if (label.gameObject != gameObject && label.gameObject.activeSelf != showing)
			label.gameObject.SetActive(showing);
	}
}
