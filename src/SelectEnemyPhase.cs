/*
 * Runs the attack-target choice of a turn. When the local player owns the turn, the target is
 * picked automatically with one or two players, or by clicking airships with more players.
 * ClickedOnPlayer treats a player picking itself in a game of more than one player as a pass.
 * Otherwise it waits a frame, starts combat over RPC and moves into the play-orders phase. Passing
 * marks the local player "pass", then either hands the turn to the next player or moves to the
 * gain-crystals phase.
 */
using Photon.Pun;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Select Enemy Phase", menuName = "Phases/Select Enemy Phase")]
public class SelectEnemyPhase : Phase
{
	public Phase playOrders;
	public Phase gainCrystals;

	public override void StartPhase()
	{
		Prompt.DisplayTitle("Attack");

		Player.current.hand.fanAnimator.SetBool("tuckAway", true);
	}

	public override void StartTurn()
	{
		defaultZoom = Player.current.airship.overviewCamLoc;
		Scene.data.mainCamMovement.MoveTo(defaultZoom);

		Debug.Log("Starting attack turn with turn owner " + GameState.turnOwner.photonView.ViewID);
		if (GameState.turnOwner == Player.current)
		{
			Prompt.DisplaySubtitle("Choose a target to attack");

			// With a single player, the player targets itself, and because the count is 1,
			// ClickedOnPlayer goes on to combat rather than passing.
			if (Scene.data.players.Count == 1)
			{
				ClickedOnPlayer(Player.current, Player.current);
			}
			else if (Scene.data.players.Count == 2)
			{
				// Starts as the local player and is replaced by whichever other player the loop
				// finds.
				Player enemy = Player.current;

				foreach (Player p in Scene.data.players)
				{
					if (p != Player.current)
					{
						enemy = p;
					}
				}

				ClickedOnPlayer(Player.current, enemy);
			}
			else
			{
				// With three or more players, each airship becomes clickable, the local one
				// included, and choosing one's own airship counts as passing.
				for (int i = 0; i < Scene.data.players.Count; i++)
				{
					Player player = Scene.data.players[i];

					player.airship.selectionTrigger.Enable();
					// The variable player is declared inside the loop body, so each lambda
					// captures its own player rather than the last one.
					player.airship.selectionTrigger.Prime(() => ClickedOnPlayer(Player.current, player));
				}
			}
		}
		else if(GameState.turnOwner is AIPlayer ==false)
		{
			// Players who do not own the turn see this waiting message only when the turn owner is
			// not an AIPlayer.
			Prompt.DisplaySubtitle("Waiting for " + GameState.turnOwner.name + " to choose a target");
		}
	}

	private void ClickedPassButton(ConditionalOptionDisplay display)
	{
		ClickedOnPlayer(Player.current, Player.current);
	}

	public void ClickedOnPlayer(Player selectingPlayer, Player clickedPlayer)
	{
		// Picking oneself is a pass only when there is more than one player, which keeps the
		// single-player case moving into combat.
		if (clickedPlayer == selectingPlayer && Scene.data.players.Count > 1)
		{
			Pass();
			return;
		}

		Debug.Log("Player " + selectingPlayer.photonView.ViewID + " selected player " + clickedPlayer.photonView.ViewID);

		// The coroutine is hosted on the scene's game state object.
		Scene.data.gameState.StartCoroutine(WaitAndProceed(selectingPlayer, clickedPlayer));
	}

	private IEnumerator WaitAndProceed(Player selectingPlayer, Player clickedPlayer)
	{
		// Yielding null delays the rest of the work until the next frame.
		yield return null;

		foreach (Player p in Scene.data.players)
		{
			p.airship.selectionTrigger.Disable();
		}

		Debug.Log("Switching to combat phase");

		// If the target has already been attacked this turn and its starting deck has a top card,
		// that card is moved into the target's hand at index 0, over RPCs to all clients.
		if (clickedPlayer.beenAttackedThisTurn && clickedPlayer.startingDeck.TopCardRaw)
		{
			var card = clickedPlayer.startingDeck.TopCardRaw;
			clickedPlayer.startingDeck.photonView.RPC("RemoveCardFromDeck", RpcTarget.All, card.photonView.ViewID);
			clickedPlayer.hand.photonView.RPC("RPC_InsertCard", RpcTarget.All, card.photonView.ViewID, 0);
		}

		// Combat is announced with both players' view IDs before the phase switches to play
		// orders, with GameState.attacker as both phase owner and turn owner.
		Scene.data.gameState.photonView.RPC("BeginCombat", RpcTarget.All, selectingPlayer.photonView.ViewID, clickedPlayer.photonView.ViewID);

		GameState.SwitchPhase(playOrders, GameState.attacker);
		GameState.SwitchTurn(GameState.attacker);
	}

	private void Pass()
	{
		Debug.Log("Passing turn");

		foreach (Player p in Scene.data.players)
			p.airship.selectionTrigger.Disable();

		// The local player's pass is sent to all clients before the players are counted below.
		Player.current.photonView.RPC("SetArgs", RpcTarget.All, "pass");

		//Check if each player has chosen to pass yet
		int passedPlayerCount = 0;
		foreach (Player p in Scene.data.players)
		{
			if(p.TurnArguments == "pass")
			{
				passedPlayerCount++;
			}
		}

		// Example: with three players, where two already show "pass", the local pass makes three
		// and the phase ends. The phase also ends when the player after the local one is the
		// whole-turn owner.
		if (passedPlayerCount == Scene.data.players.Count || Scene.data.GetPlayerAfter(Player.current) == GameState.wholeTurnOwner)
		{
			Debug.Log("Passing phase to gain crystals");
			// The player after the local one owns the gain-crystals phase.
			GameState.SwitchPhase(gainCrystals, Scene.data.GetPlayerAfter(Player.current));
		}
		else
		{ //Otherise switch to next player to choose target
			Debug.Log("Switching turn to next player");
			GameState.SwitchTurn(Scene.data.GetPlayerAfter(Player.current));
		}
	}

	public override void EndPhase()
	{

	}
}
