/*
 * At Start, makes the control non-interactable when the "online" pref is 0 or unset; nothing here
 * re-enables it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisableSelectableIfOffline : MonoBehaviour
{
    public Selectable selectable;

    void Start()
    {
        if(PlayerPrefs.GetInt("online", 0) == 0)
            selectable.interactable = false;
    }
}
