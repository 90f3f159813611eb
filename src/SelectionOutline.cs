/*
 * Highlight around a card or an upgrade slot. Sits on the outline object itself, which is shown
 * or hidden.
 */
using UnityEngine;

public class SelectionOutline : MonoBehaviour
{
	public bool showing { get; private set; }

	public void Show(bool show)
	{
		showing = show;
		gameObject.SetActive(show);
	}
}
