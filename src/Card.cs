/*
 * Abstract card asset that stores its owning player when an instance is initialized.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class Card : ScriptableObject
{
    public int id = -1;
    
    private Player _owner;

    public virtual void InitializeInstance(Player newOwner)
    {
        _owner = newOwner;
    }
}
