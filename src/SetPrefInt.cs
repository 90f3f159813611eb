/*
 * Writes the integer it receives to PlayerPrefs under prefName.
 */
using UnityEngine;

public class SetPrefInt : MonoBehaviour
{
    public string prefName;

    public void SetPref(int pref)
    {
        PlayerPrefs.SetInt(prefName, pref);
    }
}
