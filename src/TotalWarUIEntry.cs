/*
 * One row of the elimination results. It shows the name, the flagship card back texture as emblem,
 * and SURVIVED in green or ELIMINATED in red, chosen by the player's eliminated flag.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class TotalWarUIEntry : MonoBehaviour
{
    const string lose = "ELIMINATED";
    const string win = "SURVIVED";

    private readonly Color winColor = Color.green;
    private readonly Color loseColor = Color.red;

    public RectTransform rect;

    public RawImage faction;
    public TextMeshProUGUI playerNameLabel;
    public TextMeshProUGUI winOrLoseLabel;

    /// <summary>
    /// Assigned by the results screen when the row is spawned.
    /// </summary>
    [HideInInspector]
    public TotalWarUI owner;

    public void PopulateForPlayer(Player player)
    {
        playerNameLabel.text = player.name;
        faction.texture = player.flagship.flagshipCard.back.GetTexture("Texture2D_486B4208");

        if (player.eliminated)
        {
            winOrLoseLabel.text = lose;
            winOrLoseLabel.color = loseColor;
        }
        else
        {
            winOrLoseLabel.text = win;
            winOrLoseLabel.color = winColor;
        }
    }
}
