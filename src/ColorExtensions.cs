/*
 * Returns copies of a colour with a new alpha, or with RGB scaled by brightness and alpha forced
 * to 1.
 */
using UnityEngine;



public static class ColorExtensions

{

    public static Color FadeAlpha(this Color col, float opacity)

    {

        return new Color(col.r, col.g, col.b, opacity);

    }



    public static Color FadeBrightness(this Color col, float brightness)

    {

        return new Color(col.r * brightness, col.g * brightness, col.b * brightness, 1);

    }

}
