/*
 * Holds an ordered list of Phase assets as a data asset created from the editor menu.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Phase List", menuName = "Data/Phase List")]
public class PhaseList : ScriptableObject {

    public List<Phase> phases = new List<Phase>();
}
