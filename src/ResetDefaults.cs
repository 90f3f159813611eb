/*
 * Clears the stored "playerName" preference when this object starts.
 */
using UnityEngine;

public class ResetDefaults : MonoBehaviour
{
    #region MonoBehaviour CallBacks

    private void Start()
    {
        PlayerPrefs.SetString("playerName", "");
    }

    #endregion
}
