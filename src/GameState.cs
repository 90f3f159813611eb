/*
 * Runs the networked phase and turn machine. SwitchPhase and SwitchTurn send RPCs to all clients,
 * and the handlers end the running phase instance, clone the next one from the phase list and fire
 * the started and ended events. Initialize waits for shared data, then makes the local player turn
 * owner and starts the starting phase locally on each client. While locked is set, no switch
 * happens. Order effects are queued and played one per ContinueQueue call; when the queue is
 * empty, the master client returns play to the play-orders phase and passes the turn to the next
 * combatant.
 */
using GameSparks.RT;
using Photon.Pun;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable] public class PhaseEvent : UnityEvent<Phase> { }
[System.Serializable] public class TurnEvent : UnityEvent<Player> { }

public class GameState : MonoBehaviourPun {
	[HideInInspector]
	public PhaseList phaseList;
	public int startingPhaseIndex;

	public Phase currentPhase;

	/// <summary>
	/// Holds the list entry the running clone was made from, so prevPhase refers to a list asset,
	/// not a destroyed clone.
	/// </summary>
	private Phase _currentPhaseOrig;
	public Phase prevPhase;

	public Player phaseOwner;

	public Player turnOwner;
	private Player prevTurnOwner;

	public Player wholeTurnOwner;

	public Player attacker;
	public Player defender;

	[HideInInspector]
	public bool locked;

	private void Start() {
		print("Joined room on game state " + name + " " + Time.time);
		StartCoroutine(Initialize());
	}

	/// <summary>
	/// Polls once per frame until persistent content, scene players and the phase list exist. The
	/// two calls at the end are local rather than RPCs, so every client performs them itself.
	/// </summary>
	private IEnumerator Initialize() {
		while (Persistent.data == null)
			yield return null;

		while (Persistent.data.content == null)
			yield return null;

		while (Scene.data == null)
			yield return null;

		while (Scene.data.players == null)
			yield return null;

		while (phaseList == null)
			yield return null;

		SwitchTurnByIndexBase(Player.current.photonView.ViewID);
		SwitchPhaseByIndexBase(startingPhaseIndex, Player.current.photonView.ViewID);
	}

	public void SwitchPhase(Phase phase, Player player) {
		if (locked)
			return;

		if (phase == null) {
			Debug.LogError(currentPhase.name + " has no 'next phase'! Aborting phase change... " + Time.time);
			return;
		}

		photonView.RPC("SwitchPhaseByIndex", RpcTarget.All, GetPhaseIndex(phase), player.photonView.ViewID);
	}

	/// <summary>
	/// Matches by runtime type, so a clone and its list entry give the same index; returns -1 if no
	/// entry matches.
	/// </summary>
	private int GetPhaseIndex(Phase phase) {
		for (int i = 0; i < Phases.Count; i++) {
			if (phase.GetType() == Phases[i].GetType())
				return i;
		}

		return -1;
	}

	[PunRPC]
	public void SwitchPhaseByIndex(int phaseIndex, int viewID) {
		SwitchPhaseByIndexBase(phaseIndex, viewID);
	}

	/// <summary>
	/// The running instance is ended, reported and destroyed before a fresh clone is made, so phase
	/// state never carries over between switches.
	/// </summary>
	private void SwitchPhaseByIndexBase(int phaseIndex, int viewID) {
		if (locked)
			return;

		phaseOwner = Scene.data.GetPlayerByViewId(viewID);

		if (currentPhase) {
			currentPhase.EndPhase();

			// The ended event fires after EndPhase but before the instance is destroyed, so
			// listeners can still read it.
			endedPhaseEvent.Invoke(currentPhase);

			if (currentPhase.cleanupTurnArgsOnEnd) {
				foreach (Player player in Scene.data.players) {
					player.Local_SetTurnOrderArguments("");
				}
			}

			Scene.data.phaseOptionsDisplay.DismissAll();

			currentPhase.CleanupInstance();
			DestroyImmediate(currentPhase);
		}

		prevPhase = _currentPhaseOrig;
		_currentPhaseOrig = Phases[phaseIndex];

		// Checked again in case EndPhase or an ended-phase listener set locked; the phase pointers
		// are already updated, but no new instance starts.
		if (locked)
			return;

		currentPhase = Instantiate(Phases[phaseIndex]);
		currentPhase.InitializeInstance();

		currentPhase.StartPhase();

		startedPhaseEvent.Invoke(currentPhase);

		// Clearing this means the first turn switch inside the new phase starts a turn without
		// ending the previous owner's turn.
		prevTurnOwner = null;
	}

	[PunRPC]
	public void ClearArgs() {
		foreach (Player player in Scene.data.players) {
			player.Local_SetTurnOrderArguments("");
		}
	}

	public void SwitchTurn(Player player) {
		if (locked)
			return;

		photonView.RPC("SwitchTurnByIndex", RpcTarget.All, player.photonView.ViewID);
	}

	[PunRPC]
	public void SwitchTurnByIndex(int viewID) {
		SwitchTurnByIndexBase(viewID);
	}

	private void SwitchTurnByIndexBase(int viewID) {
		if (locked)
			return;

		// Both owners must exist, so the very first switch and the first switch after a phase
		// change skip EndTurn.
		if (turnOwner && prevTurnOwner) {
			currentPhase.EndTurn();
			endedTurnEvent.Invoke(turnOwner);
		}

		prevTurnOwner = turnOwner;
		turnOwner = Scene.data.GetPlayerByViewId(viewID);

		if (turnOwner) {
			print("Switching turn owner to player with view id " + turnOwner.photonView.ViewID);
		}

		if (currentPhase) {
			currentPhase.StartTurn();
			// If StartTurn has already handed the turn to someone else, the started event is not
			// fired for this owner.
			if (turnOwner == Scene.data.GetPlayerByViewId(viewID))
				startedTurnEvent.Invoke(turnOwner);
		}
	}

	[PunRPC]
	public void BeginCombat(int attackerId, int defenderId) {
		attacker = Scene.data.GetPlayerByViewId(attackerId);
		defender = Scene.data.GetPlayerByViewId(defenderId);

		// The combat camera depth is half the gap between the ships: ships 40 units apart give z =
		// 20, and the defender's camera reuses the attacker's x and y.
		float distance = Vector3.Distance(attacker.airship.airship.position, defender.airship.airship.position) / 2.0f;

		Vector3 locPos = attacker.airship.combatCamLoc.localPosition;
		locPos.z = distance;
		attacker.airship.combatCamLoc.localPosition = locPos;
		defender.airship.combatCamLoc.localPosition = locPos;

		defender.beenAttackedThisTurn = true;
	}

	private void Update() {
		if (currentPhase) {
			currentPhase.Update();
		}
	}

	public List<Phase> Phases {
		get { return phaseList.phases; }
	}

	/// <summary>
	/// Builds a new two-entry list on every access, attacker first; both entries are null before
	/// BeginCombat runs.
	/// </summary>
	public List<Player> combatants {
		get {
			List<Player> list = new List<Player>();
			list.Add(attacker);
			list.Add(defender);

			return list;
		}
	}

	public PhaseEvent startedPhaseEvent = new PhaseEvent();
	public TurnEvent startedTurnEvent = new TurnEvent();

	public PhaseEvent endedPhaseEvent = new PhaseEvent();
	public TurnEvent endedTurnEvent = new TurnEvent();

	public Queue<OrderEffect> effectQueue = new Queue<OrderEffect>();

	public void AddEffectToQueue(OrderEffect order) {
		effectQueue.Enqueue(order);
	}

	[PunRPC]
	public void ContinueQueue() {
		// Each call plays a single queued effect, so playing the next one takes another call.
		if (effectQueue.Count > 0) {
			effectQueue.Dequeue().OnPlayed();
		} else {

			// Only the master client sends the switches, once for each PlayOrdersPhase entry. The
			// phase RPC goes before the turn RPC, so the turn change arrives after the phase has
			// reset prevTurnOwner.
			foreach (Phase p in Phases) {
				PlayOrdersPhase po = p as PlayOrdersPhase;

				if (po != null && PhotonNetwork.IsMasterClient) {
					SwitchPhase(po, phaseOwner);
					SwitchTurn(Scene.data.GetNextCombatant(turnOwner));
				}
			}
		}
	}

	[PunRPC]
	public void InitRandomNumberGenerator(int seed) {
		Random.InitState(seed);
	}
}
