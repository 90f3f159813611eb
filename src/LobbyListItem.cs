using System;
using TMPro;
using UnityEngine;

/// <summary>
/// One row of the lobby list; clicking it hands the row back through callbackOnClicked, which
/// LobbyList uses to join the room named by uniqueName.
/// </summary>
public class LobbyListItem : MonoBehaviour {
	public RectTransform rectTransform;

	public TextMeshProUGUI roomLabel;
	public TextMeshProUGUI participantsLabel;
	public TextMeshProUGUI gameTypeLabel;
	public Action<LobbyListItem> callbackOnClicked;

	[HideInInspector] public string uniqueName;

	public void Clicked()
	{
		callbackOnClicked.Invoke(this);
	}
}
