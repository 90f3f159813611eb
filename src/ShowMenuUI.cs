/*
 * Escape opens the menu under the main canvas or, if one already exists, asks it to dismiss.
 */
using UnityEngine;

public class ShowMenuUI : MonoBehaviour
{
    public MenuUI menuPrefab;

    private MenuUI _existingMenu = null;

    public void Show()
    {
        _existingMenu = Instantiate(menuPrefab);
        _existingMenu.transform.SetParent(Scene.data.mainCanvas.transform, false);
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // A destroyed menu tests false here, so the next Escape spawns a fresh one.
            if(_existingMenu)
            {
                _existingMenu.Dismiss();
            }
            else
            {
                Show();
            }
        }
    }
}
