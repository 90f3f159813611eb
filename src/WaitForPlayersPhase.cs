/*
 * Holds the game until players have joined, then assigns flagships and starts the first phase.
 * Online, each update compares the number of joined human players with the participant limit. When
 * the room is full, the master client is shown a start option, and choosing it runs
 * SelectFirstPlayer. Offline, that coroutine starts at once. It waits for the flagship list and
 * sets up each player by RPC with random or tutorial flagships. Once every player is set up, it
 * hands the turn and the start phase to a random player.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Wait for Players Phase", menuName = "Phases/Wait for Players Phase")]
public class WaitForPlayersPhase : Phase
{
	public Phase startPhase;
	public ConditionalOption startGameOption;

	/// <summary>
	/// Tracks whether the start option is currently displayed, so Display and Dismiss each run once
	/// per change.
	/// </summary>
	private bool _ready;

	public override void StartPhase()
	{
		Prompt.DisplayTitle("Waiting for Players");

		// A copy of the option asset is used, so the listener and the later DestroyImmediate act
		// on the copy, not on the asset.
		startGameOption = Instantiate(startGameOption);
		startGameOption.onChosen.AddListener(StartButtonChosen);

		if (PhotonNetwork.OfflineMode)
		{
			GameState.StartCoroutine(SelectFirstPlayer());
		}
	}

	public override void Update()
	{
		if (PhotonNetwork.OfflineMode) { return; }

		int current = Scene.data.humanPlayers.Count;
		// A positive MaxParticipants overrides the room's MaxPlayers. Example: with
		// MaxParticipants 0, a four-player room and three humans, the subtitle reads "3 out of 4
		// have joined".
		int max = Scene.data.MaxParticipants > 0 ? Scene.data.MaxParticipants : PhotonNetwork.CurrentRoom.MaxPlayers;

		if (current < max)
		{
			Prompt.DisplaySubtitle(current + " out of " + max + " have joined");

			if (_ready)
			{
				// If the count drops below the limit after the option was shown, the option is
				// taken away again.
				Scene.data.phaseOptionsDisplay.Dismiss(startGameOption);
				_ready = false;
			}
		}
		else if (PhotonNetwork.IsMasterClient)
		{
			Prompt.DisplaySubtitle("Waiting for you to begin the game");

			if (!_ready)
			{
				Scene.data.phaseOptionsDisplay.Display(startGameOption);
				_ready = true;
			}
		}
		else
		{
			Prompt.DisplaySubtitle("Waiting for host to begin the game");
		}
	}

	private void StartButtonChosen(ConditionalOptionDisplay display)
	{
		display.Dismiss();
		GameState.StartCoroutine(SelectFirstPlayer());
	}

	public override void EndPhase()
	{
		// Destroys the copy instantiated in StartPhase.
		DestroyImmediate(startGameOption);
	}

	private IEnumerator SelectFirstPlayer()
	{
		//Wait until flagship list is set
		while (Scene.data.flagshipList == null) { yield return null; }

		//Set up players
		if (PlayerPrefs.GetInt("tutorial", 0) == 0)
		{
			// With the tutorial preference at 0, each player gets a random unused flagship name,
			// and the loop index i is passed with it.
			for (int i = 0; i < Scene.data.players.Count; i++)
			{
				Player player = Scene.data.players[i];
				string flagshipName = Scene.data.flagshipList.GetRandomUnusedFlagshipName();

				player.photonView.RPC("Setup", RpcTarget.All, flagshipName, i);
			}
		}
		else
		{
			//Setup the tutorial
			for (int i = 0; i < Scene.data.players.Count; i++)
			{
				// In the tutorial, the flagship and index depend on the player's type: an AIPlayer
				// gets one fixed pair and every other player gets the other.
				if (Scene.data.players[i] is AIPlayer)
				{
					Debug.Log("Setting up ai player with flagship Ildro");
					Scene.data.players[i].photonView.RPC("Setup", RpcTarget.All, "Ildro", 0);
				}
				else
				{
					Debug.Log("Setting up human player with flagship Vetra");
					Scene.data.players[i].photonView.RPC("Setup", RpcTarget.All, "Vetra", 1);
				}
			}
		}

		//Wait until players are ready in turn order
		foreach (Player player in Scene.data.players)
		{
			// Waits on players one at a time, in list order, and moves on only when all of them
			// have finished setting up.
			while (!player.finishedSettingUp) { yield return null; }
		}

		//Randomly choose player to start
		Player firstPlayer = Scene.data.randomPlayer;

		// Here the turn is switched before the phase, with the same randomly chosen player for
		// both.
		GameState.SwitchTurn(firstPlayer);
		GameState.SwitchPhase(startPhase, firstPlayer);
	}
}
