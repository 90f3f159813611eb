/*
 * Loading indicator. The animator's "Toggle" flag says whether it is showing; the label (on a
 * child object) is only shown while it is.
 */
using UnityEngine;
using TMPro;

public class Builder : MonoBehaviour
{
	public TextMeshProUGUI label;
	public Animator animator;

	private void LateUpdate()
	{
		bool showing = animator.GetBool("Toggle");
		if (label.gameObject != gameObject && label.gameObject.activeSelf != showing)
			label.gameObject.SetActive(showing);
	}
}
