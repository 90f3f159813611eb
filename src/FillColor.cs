/*
 * Blends an instanced colour each frame from a fixed grey toward the fill colour of the flagship
 * card of the player who flies the assigned airship.
 */
using UnityEngine;

public class FillColor : InstancedColor
{
    public Airship airship;

    public float blendAmount;

    private Color _onColor;

    public override void Start()
    {
        base.Start();
        _onColor = owner.flagship.flagshipCard.fillColor;
    }

    public override void Update()
    {
        // blendAmount 0 gives the grey, 1 gives the flagship colour and 0.5 the midpoint.
        color = Color.Lerp(_offColor, owner.flagship.flagshipCard.fillColor, blendAmount);
        base.Update();
    }

    private Player owner
    {
        get
        {
            foreach (Player p in Scene.data.players)
            {
                if (p.airship == airship)
                    return p;
            }

            return null;
        }
    }

    readonly Color _offColor = new Color(0.586f, 0.586f, 0.586f);
}
