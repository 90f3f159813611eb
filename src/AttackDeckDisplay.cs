/*
 * Registers itself as its owner's attack deck, moves onto the airship's attack deck start and then
 * parents to the airship pivot while keeping that world pose.
 */
using UnityEngine;

public class AttackDeckDisplay : CombatDeckDisplay
{
    protected override void OnInitialized()
    {
        owner.attackDeck = this;    
        transform.position = owner.airship.attackDeckStart.position;
        transform.rotation = owner.airship.attackDeckStart.rotation;
        transform.SetParent(owner.airship.pivot, true);
        
    }
}
