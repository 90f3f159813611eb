/*
 * Has each player choose a speed on their airship's dial and confirm it, which marks them "done"
 * on all clients. The master client polls each update until every player is done, then switches to
 * nextPhase and to the phase owner's turn. On ending, each player's turn arguments are cleared and
 * a log entry per player announces the chosen speed. Each entry carries an action that moves the
 * camera to that player.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;

[CreateAssetMenu(fileName = "Set Speed Phase", menuName = "Phases/Set Speed Phase")]
public class SetSpeedPhase : Phase
{
	public Phase nextPhase;

	public override void StartPhase()
	{
		Prompt.DisplayTitle("Set Speed");
		Prompt.DisplaySubtitle("Drag the speed dial left or right");

		Player.current.airship.speedDial.Activate(this);
		Player.current.airship.selectionTrigger.Disable();

		defaultZoom = Player.current.airship.speedCamLoc;
		Scene.data.mainCamMovement.MoveTo(defaultZoom);

		Player.current.airship.zoomTrigger.Disable();

		Player.current.hand.fanAnimator.SetBool("tuckAway", false);

		Player.current.airship.speedFill.SetBool("Pulse", true);
	}

	public void ConfirmSpeed()
	{
		// This guard keeps repeated confirms from resending the RPC and resetting the prompt.
		if (Player.current.TurnArguments != "done")
		{
			Player.current.photonView.RPC("SetArgs", RpcTarget.All, "done");
			Prompt.DisplaySubtitle("Waiting for other players to set speed");

			Player.current.airship.speedFill.SetBool("Pulse", false);
		}
	}

	public override void Update()
	{
        if (PhotonNetwork.IsMasterClient)
        {
            foreach (Player p in Scene.data.players)
            {

                // Any player who is not yet done ends this update early, so the check repeats on
                // the next frame.
                if (p.TurnArguments != "done") { return; }

            }

            Debug.Log("All players turn argument are set to 'done' " + Time.time);
            // Only the master client reaches this switch, and only once every player shows "done".
            GameState.SwitchPhase(nextPhase, GameState.phaseOwner);
            GameState.SwitchTurn(GameState.phaseOwner);
        }
	}

	public override void EndPhase()
	{
		//Announce speeds for each player
		for (int i = 0; i < Scene.data.players.Count; i++)
		{
			Player player = Scene.data.players[i];

			// Clearing turn arguments here keeps "done" from carrying into the next phase's
			// checks.
			player.Local_SetTurnOrderArguments("");
			// The lambda captures the loop-local player, so each log entry zooms to its own
			// player.
			Player.current.Log(player.name + " set speed to " + player.speed.name, player, () => Scene.data.mainCamMovement.MoveTo(GetBestZoomForPlayer(player)));
		}

		Player.current.airship.zoomTrigger.Enable();
	}
}
