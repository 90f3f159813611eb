/*
 * A card asset that adds only a face material to Card.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Blank Card", menuName = "Data/Blank Card")]
public class BlankCard : Card
{
    public Material face;
}
