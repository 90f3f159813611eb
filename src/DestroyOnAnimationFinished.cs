/*
 * Destroys its own GameObject whenever Finished is called.
 */
using UnityEngine;

public class DestroyOnAnimationFinished : MonoBehaviour
{
    public void Finished()
    {
        Destroy(gameObject);
    }
}
