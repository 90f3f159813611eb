/*
 * Results screen for the race mode. It builds one score row per player with a pause between rows,
 * names the winner and labels the accept button. It then waits until every row reports its
 * build-in done before triggering the winner announcement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;

public class RaceForTheThroneUI : EndGameUI
{
    private const float buildInterval = 1.15f;

    public RaceForTheThroneUIEntry entryPrefab;

    private List<RaceForTheThroneUIEntry> _entries = new List<RaceForTheThroneUIEntry>();

    /// <summary>
    /// Counts rows that have called BuildInFinished.
    /// </summary>
    private int _playersBuilt = 0;    

    public void InitializeInstance(Dictionary<Player, RaceInfo> playerPerformance)
    {
        // The restart button is offered only to the master client, and only when the "tutorial"
        // pref is 0.
        if(PhotonNetwork.IsMasterClient && PlayerPrefs.GetInt("tutorial", 0) == 0)
            restartButton.gameObject.SetActive(true);

        StartCoroutine(BuildIn(playerPerformance));
    }

    private IEnumerator BuildIn(Dictionary<Player, RaceInfo> playerPerformance)
    {
        Player winningPlayer = null;

        foreach (Player player in playerPerformance.Keys)
        {
            RaceForTheThroneUIEntry inst = Instantiate(entryPrefab);
            _entries.Add(inst);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position.
            inst.rect.SetParent(entryLayout, false);
            inst.owner = this;
            inst.PopulateForPlayer(player, playerPerformance[player]);
            if (playerPerformance[player].winner)
                winningPlayer = player;

            yield return new WaitForSeconds(buildInterval);
        }

        if (winningPlayer)
        {
            winningPlayerLabel.text = winningPlayer.name + " seizes the throne.  All hail your new ruler!";

            if (winningPlayer == Player.current)
                acceptButtonLabel.text = "Victory!";
            else
                acceptButtonLabel.text = "Defeat!";
        }
        else
        {
            Debug.LogError("No player was determined to be winner... should never happen!");
        }
    }

    public void BuildInFinished()
    {
        _playersBuilt++;

        // Compares against Scene.data.players, not the dictionary, so both must hold the same
        // number of players; with three players the third callback fires the trigger.
        if(_playersBuilt == Scene.data.players.Count)
            animator.SetTrigger("announceWinner");
    }
}
