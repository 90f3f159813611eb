/*
 * Flagship card asset holding starting bonuses, conditional options, an airship frame prefab, an
 * advisor card, display colours and a back material; it has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "New Flagship", menuName = "Data/Flagship Card")]
public class FlagshipCard : BlankCard
{
    public const string cardBackName = "Texture2D_486B4208";
    public List<BonusQuantityPair> bonuses = new List<BonusQuantityPair>();
    public List<ConditionalOption> options = new List<ConditionalOption>();
    public Airship airshipFramePrefab;
    public AdvisorCard advisor;
    public Color textColor, outlineColor, airshipColor, fillColor, logBackgroundColor;
    public Material back;
}
