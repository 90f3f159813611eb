/*
 * Colours this UI text with the local player's flagship text colour at Start.
 */
using UnityEngine;
using TMPro;

public class SetTextColorByFlagship : MonoBehaviour
{
    void Start()
    {
        SetColor(Player.current.flagship.flagshipCard.textColor);
    }

    public void SetColor(Color newColor)
    {
        GetComponent<TextMeshProUGUI>().color = newColor;
    }
}
