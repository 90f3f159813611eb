/*
 * Loads scenes by build index, either at once or in the background. A background load started with
 * activation held back finishes when Load is later called with the same index.
 */
using UnityEngine;

using UnityEngine.SceneManagement;



public class LoadLevel : MonoBehaviour

{

    public AsyncOperation loadOp;

    int _currentlyLoadingLevel;

    public void Load(int levelToLoad)

    {

        if (loadOp != null && _currentlyLoadingLevel == levelToLoad)

        {

            loadOp.allowSceneActivation = true;

        }

        else

        {

            SceneManager.LoadScene(levelToLoad);

        }

    }



    public void LoadAsync(int levelToLoad, bool loadImmediately = true)

    {

        loadOp = SceneManager.LoadSceneAsync(levelToLoad);

        loadOp.allowSceneActivation = loadImmediately;

        _currentlyLoadingLevel = levelToLoad;

    }

}
