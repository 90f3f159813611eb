/*
 * Tints this renderer with the local player's flagship airship colour through a property block,
 * leaving the shared material unchanged.
 */
using UnityEngine;

public class SetAirshipColorByFlagship : MonoBehaviour
{
    void Start()
    {
        SetColor(Player.current.flagship.flagshipCard.airshipColor);
    }

    public void SetColor(Color newColor)
    {
        MaterialPropertyBlock mpb = new MaterialPropertyBlock();
        mpb.SetColor("_Color", newColor);
        GetComponent<Renderer>().SetPropertyBlock(mpb);
    }
}
