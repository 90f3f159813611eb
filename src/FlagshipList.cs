/*
 * Hands out flagship names without repeats: GetRandomUnusedFlagshipName picks at random among
 * names not yet handed out or claimed, and ClaimFlagship marks a name as taken.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Flagship List", menuName = "Data/Flagship List")]
public class FlagshipList : ScriptableObject
{
    public List<string> flagshipNames = new List<string>();

    private readonly List<string> _usedFlagshipNames = new List<string>();
    
    public string GetRandomUnusedFlagshipName()
    {
        List<string> unusedFlagshipNames = new List<string>(flagshipNames);

        foreach (string usedName in _usedFlagshipNames)
        {
            unusedFlagshipNames.Remove(usedName);
        }

        Debug.Log($"There are {unusedFlagshipNames.Count} unused flagships");

        // Unity's integer Random.Range excludes the maximum; once every name is used, the list is
        // empty and the index throws.
        string selectedName = unusedFlagshipNames[Random.Range(0, unusedFlagshipNames.Count)];

        _usedFlagshipNames.Add(selectedName);

        return selectedName;
    }

    public void ClaimFlagship(string flagshipName)
    {
        _usedFlagshipNames.Add(flagshipName);
    }
}
