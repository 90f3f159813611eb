/*
 * Tracks whether the market options are shown. Enter and Exit flip that flag, play the entries'
 * animations one after another and ignore repeated calls in the same direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class MarketUI : MonoBehaviour
{
    private const float buildInterval = .1f;

    public List<MarketUIEntry> marketEntries;

    private bool visible = false;

    public void Enter()
    {
        if (visible)
            return;

        visible = true;
        StartCoroutine(EnterGradually());
    }

    /// <summary>
    /// Fires each entry's enter animation in list order, buildInterval (0.1 s) apart, so four
    /// entries start at 0, 0.1, 0.2 and 0.3 s.
    /// </summary>
    private IEnumerator EnterGradually()
    {
        for(int m = 0; m < marketEntries.Count; m++)
        {
            marketEntries[m].Enter();
            Debug.Log("Entering market options " + Time.time);
            yield return new WaitForSeconds(buildInterval);
        }
    }

    public void Exit()
    {
        if(!visible)
            return;

        visible = false;
        StartCoroutine(ExitGradually());

        Debug.Log("Exiting market options " + Time.time);
    }

    private IEnumerator ExitGradually()
    {
        // Walks the list backwards so entries leave in the reverse of their entry order.
        for(int m = marketEntries.Count - 1; m > -1; m--)
        {
            marketEntries[m].Exit();
            yield return new WaitForSeconds(buildInterval);
        }
    }

    public void FinishedDismissing()
    {

    }

}
