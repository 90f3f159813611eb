using UnityEngine;

/* Identified by name; never instantiate it (bonus labels compare by reference). */
[CreateAssetMenu(fileName = "New Bonus", menuName = "Data/Bonus")]
public class Bonus : ScriptableObject
{
	/* Position in the bundled bonus list: the index sent in bonus RPCs. */
	public int Index
	{
		get { return Scene.data.GetBonusIndex(this); }
	}
}
