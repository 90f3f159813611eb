/*
 * Base of the end-of-game results screens. Restart and accept record the choice and play the
 * dismiss animation; when it finishes, onFinishedDismissing runs, which by default restarts the
 * match, returns to the menu or just removes the screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class EndGameUI : MonoBehaviour
{
	public Button restartButton;
	public RectTransform entryLayout;
	public TextMeshProUGUI winningPlayerLabel;
	public TextMeshProUGUI acceptButtonLabel;
	public Animator animator;

	public UnityEvent onFinishedDismissing = new UnityEvent();

	private ExitGameState _exitGameState;

	protected virtual void Awake()
	{
		// Subclasses show the restart button to the master client only.
		restartButton.gameObject.SetActive(false);

		// Added at runtime so that a tutorial step can replace it with RemoveAllListeners.
		onFinishedDismissing.AddListener(ExitGame);
	}

	public void RestartGame()
	{
		_exitGameState = ExitGameState.RestartGame;
		Dismiss();
	}

	public void ReturnToMenu()
	{
		_exitGameState = ExitGameState.ReturnToMenu;
		Dismiss();
	}

	public void Dismiss()
	{
		animator.SetTrigger("dismiss");
	}

	public void FinishedDismissing()
	{
		onFinishedDismissing.Invoke();
	}

	private void ExitGame()
	{
		if (_exitGameState == ExitGameState.RestartGame)
		{
			PhotonNetwork.LoadLevel("Restart Scene");
		}
		else if (_exitGameState == ExitGameState.ReturnToMenu)
		{
			Scene.ExitGame();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public enum ExitGameState { EndUI, RestartGame, ReturnToMenu }
}
