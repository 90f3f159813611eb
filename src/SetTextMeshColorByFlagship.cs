/*
 * Colours this world-space TextMeshPro text with the local player's flagship airship colour, not
 * its text colour.
 */
using UnityEngine;
using TMPro;

public class SetTextMeshColorByFlagship : MonoBehaviour
{
    void Start()
    {
        SetColor(Player.current.flagship.flagshipCard.airshipColor);
    }

    public void SetColor(Color newColor)
    {
        GetComponent<TextMeshPro>().color = newColor;
    }
}
