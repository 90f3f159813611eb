using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset holding a list of bonuses for a speed setting.
/// </summary>
[CreateAssetMenu(fileName = "New Speed", menuName = "Data/Speed")]
public class Speed : ScriptableObject {
	public List<Bonus> bonuses = new List<Bonus>();
}
