using Photon.Pun;
using System.Collections;
using System.Linq;
using UnityEngine;

/* A player run by the decision maker list. The master client owns the AI's view and alone
 * makes its decisions; the actions' RPCs carry them to every client. */
public class AIPlayer : Player
{
	/* The master owns this view, but the local player stays the human. */
	public override bool mine
	{
		get { return false; }
	}

	IEnumerator Start()
	{
		if (!photonView.IsMine) {
			yield break;
		}

		int number = Scene.data.players.OfType<AIPlayer>().ToList().IndexOf(this) + 1;
		photonView.RPC("AssignName", RpcTarget.AllBuffered, "AI " + number);

		while (Scene.data.decisionMakerList == null) {
			yield return null;
		}

		GameState gameState = Scene.data.gameState;
		gameState.startedPhaseEvent.AddListener(PhaseStarted);
		gameState.startedTurnEvent.AddListener(TurnStarted);

		/* Catch up with a phase that started before the decisions were loaded. */
		if (gameState.currentPhase) {
			PhaseStarted(gameState.currentPhase);
			TurnStarted(gameState.turnOwner);
		}
	}

	/* Phase-wide decisions (everyone acts at once). */
	private void PhaseStarted(Phase phase)
	{
		StartCoroutine(Act(phase, false));
	}

	/* Decisions taken on the AI's own turn. */
	private void TurnStarted(Player turnOwner)
	{
		if (turnOwner == this) {
			StartCoroutine(Act(Scene.data.gameState.currentPhase, true));
		}
	}

	IEnumerator Act(Phase phase, bool ownTurn)
	{
		/* The tutorial's steps play the AI. */
		if (Scene.data.tutorial != null) {
			yield break;
		}

		/* Act on the next frame, outside the phase or turn switch that raised the event,
		 * and only if that phase and turn still hold. */
		yield return null;

		GameState gameState = Scene.data.gameState;
		if (gameState.currentPhase != phase || (ownTurn && gameState.turnOwner != this)) {
			yield break;
		}

		AI.Decision decision = Scene.data.decisionMakerList.GetDecision(phase, ownTurn, this);
		if (decision == null) {
			yield break;
		}

		AI.AIAction chosen = decision.ChooseAction();
		if (chosen == null) {
			yield break;
		}

		Debug.Log("AI " + name + " acting with " + chosen.name + " in " + phase.name + " " + Time.time);
		AI.AIAction action = Instantiate(chosen);
		action.InitializeInstance(this, decision);
		action.Execute();
	}
}
