/*
 * Abstract game type asset with an empty, overridable initialization hook.
 */
using UnityEngine;

public abstract class GameType : ScriptableObject
{
    public virtual void InitializeInstance()
    {

    }
}
