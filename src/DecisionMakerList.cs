using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Decision Maker List", menuName = "AI/Decision Maker List")]
public class DecisionMakerList : ScriptableObject
{
	public List<AI.Decision> decisions = new List<AI.Decision>();

	/* The first decision for this phase (by type), trigger and combat role. */
	public AI.Decision GetDecision(Phase phase, bool ownTurn, Player player)
	{
		foreach (AI.Decision decision in decisions) {
			if (decision.Matches(phase, ownTurn, player)) {
				return decision;
			}
		}

		return null;
	}
}
