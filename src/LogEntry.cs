/*
 * One line of a log panel, tinted with its player's flagship colour. Clicking it runs the
 * callback the line was logged with, if any.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class LogEntry : MonoBehaviour, IPointerClickHandler
{
	public TextMeshProUGUI label;
	public Image background;

	private System.Action _onClicked;

	public void Populate(string text, Player player, System.Action onClicked)
	{
		label.text = text;
		_onClicked = onClicked;
		// Lines without a callback take no clicks.
		enabled = onClicked != null;

		if (player && player.flagship)
		{
			FlagshipCard flagshipCard = player.flagship.flagshipCard;
			if (flagshipCard)
				background.color = flagshipCard.logBackgroundColor;
		}
	}

	public void OnPointerClick(PointerEventData evt)
	{
		_onClicked?.Invoke();
	}
}
