/*
 * Opens the game: it records the phase owner as whole-turn owner, places the camera at the local
 * airship and shows the local flagship in close-up. On the master client it also shuffles the
 * market once the deck is full. Each update, a local player who has dismissed the flagship
 * close-up is marked "done" on all clients. The master client then waits until every player has a
 * flagship and is done before switching to nextPhase. Ending the phase clears every player's turn
 * arguments.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "Setup Phase", menuName = "Phases/Setup Phase")]
public class SetupPhase : Phase
{
	public Phase nextPhase;
	
	public override void StartPhase()
	{
		Prompt.DisplayTitle("Set Up");

		// SelectEnemyPhase.Pass compares against wholeTurnOwner to decide when passing moves on to
		// gaining crystals.
		GameState.wholeTurnOwner = GameState.phaseOwner;

		//Move Camera to player
		Scene.data.mainCamMovement.ForceTo(Player.current.airship.mainCamLoc);

		// Skips opening a second close-up if the flagship is already being examined.
		if (!Player.current.flagship.BeingExamined)
		{
			Player.current.hand.cardCloseUp.ExamineCard(Player.current.flagship);
		}

		if (PhotonNetwork.IsMasterClient)
		{
			// Only the master client runs the shuffle, so a single seed is sent.
			GameState.StartCoroutine(SetupMarket());
		}

		Scene.data.market.transform.rotation = Player.current.transform.rotation;

		foreach(Player player in Scene.data.players)
		{
			player.RegenerateBonuses();
		}
	}

	private IEnumerator SetupMarket()
	{
		//Wait for the market deck to fill, then shuffle deck
		while (Scene.data.market.deck.cards.Count < Scene.data.market.startingCards.Count)
		{
			// Polls once per frame until the deck holds at least as many cards as the market's
			// starting list.
			yield return null;
		}

		// The same persistent seed is sent to every client through the RPC.
		Scene.data.market.deck.photonView.RPC("SetShuffleSeed", RpcTarget.All, Persistent.data.seed);
	}

	public override void Update()
	{
		// While the flagship close-up is open, the rest of Update is skipped, including the master
		// client's checks.
		if (Player.current.hand.cardCloseUp.examiningCards.Contains(Player.current.flagship))
		{
			Prompt.DisplaySubtitle("Click on your flagship when you're ready");
			return;
		}
		else if(Player.current.TurnArguments != "done")
		{
			// The guard on "done" sends this RPC once rather than every frame.
			Player.current.photonView.RPC("SetArgs", RpcTarget.All, "done");

			Player.current.flagship.outline.Show(false);

			Prompt.DisplaySubtitle("Waiting for other players to be ready");
		}

		if (PhotonNetwork.IsMasterClient)
		{
			//Check that every player is ready
			foreach (Player p in Scene.data.players)
			{
				// A player with no flagship yet holds back the switch, just as a player who is not
				// done does.
				if(p.flagship == null) { return; }

				if (p.TurnArguments != "done") { return; }
			}

			GameState.SwitchPhase(nextPhase, GameState.phaseOwner);
			GameState.SwitchTurn(GameState.phaseOwner);
		}
	}

	public override void EndPhase()
	{
		//Clear turn arguments
		foreach(Player p in Scene.data.players)
		{
			// Uses the local setter on each client, so "done" does not carry into the next phase.
			p.Local_SetTurnOrderArguments("");
		}
	}
}
