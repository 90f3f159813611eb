/*
 * Results screen for the elimination mode. It spawns one row per player 1.15 s apart, then names
 * the survivor, fires the "win" trigger and labels the accept button for the local player.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Photon.Pun;

public class TotalWarUI : EndGameUI
{
    private const float buildInterval = 1.15f;

    public TotalWarUIEntry entryPrefab;

    public void InitializeInstance()
    {
        // Only the master client gets the restart button.
        if(PhotonNetwork.IsMasterClient)
            restartButton.gameObject.SetActive(true);

        StartCoroutine(BuildIn());        
    }

    private IEnumerator BuildIn()
    {
        Player winningPlayer = null;
        foreach (Player player in Scene.data.players)
        {
            TotalWarUIEntry inst = Instantiate(entryPrefab);
            inst.rect.SetParent(entryLayout, false);
            inst.owner = this;
            inst.PopulateForPlayer(player);
            if (!player.eliminated)
                winningPlayer = player;
            yield return new WaitForSeconds(buildInterval);
        }

        winningPlayerLabel.text = winningPlayer.name + " seizes the throne!" ;
        animator.SetTrigger("win");

        if(winningPlayer == Player.current)
            acceptButtonLabel.text = "Victory!";
        else
            acceptButtonLabel.text = "Defeat!";
    }
}
