/*
 * The chat panel. Send posts the input field's text, after the sender's name, to every
 * client's chat.
 */
using Photon.Pun;
using TMPro;

public class ChatLayout : LogLayout
{
	public TMP_InputField input;

	public void Send()
	{
		string text = input.text.Trim();
		if (text == "" || Player.current == null)
			return;

		Player.current.photonView.RPC("Chat", RpcTarget.All, Player.current.name + ": " + text);
		input.text = "";
	}
}
