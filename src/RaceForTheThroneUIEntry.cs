/*
 * One row of the race results. It fills labels from a player's RaceInfo and forwards its build-in
 * completion to the owning results screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

public class RaceForTheThroneUIEntry : MonoBehaviour
{
    public RectTransform rect;

    public RawImage faction;
    public TextMeshProUGUI playerNameLabel;
    public TextMeshProUGUI hullPtsLabel;
    public TextMeshProUGUI hullPtsDivisorLabel;
    public TextMeshProUGUI crystalPtsLabel;
    public TextMeshProUGUI crystalPtsDivisorLabel;
    public TextMeshProUGUI repPtsLabel;
    public TextMeshProUGUI totalLabel;

    /// <summary>
    /// Assigned by the results screen right after spawning, so it is kept out of the inspector.
    /// </summary>
    [HideInInspector]
    public RaceForTheThroneUI owner;

    public void PopulateForPlayer(Player player, RaceInfo performanceInfo)
    {
        playerNameLabel.text = player.name;
        hullPtsLabel.text = performanceInfo.hullPts.ToString();
        // The divisors are RaceForTheThrone's constants: 2 for hull points and 4 for crystal points. The total shown
        // comes from TotalVicPts, not from these labels.
        hullPtsDivisorLabel.text = RaceForTheThrone.hullVicPtDivisor.ToString();
        crystalPtsLabel.text = performanceInfo.crystalPts.ToString();
        crystalPtsDivisorLabel.text = RaceForTheThrone.crystalVicPtDivisor.ToString();
        repPtsLabel.text = performanceInfo.repPts.ToString();
        totalLabel.text = performanceInfo.TotalVicPts.ToString();
        // Uses a texture from the flagship card's back, read by that property name, as the faction
        // emblem.
        faction.texture = player.flagship.flagshipCard.back.GetTexture("Texture2D_486B4208");
    }

    public void BuildInFinished()
    {
        owner.BuildInFinished();
    }
}
