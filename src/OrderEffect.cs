/*
 * Base class for effects attached to order cards. InitializeInstance sets the owning card, through
 * which player and the shared game state are reached. The default OnPlayed only continues the
 * queue, so an override must either continue the queue itself or hand control to a new phase.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class OrderEffect : ScriptableObject
{
    public OrderDisplay owner { get; set; }
    public GameState GameState
    {
        get
        {
            return Scene.data.gameState;
        }
    }
    public Player player
    {
        get
        {
            return owner.owner;
        }
    }
    public string text;

    public virtual void InitializeInstance(OrderDisplay order)
    {
        owner = order;
    }

    public virtual void OnInstalled()
    {

    }

    public virtual void OnPlayed()
    {
        GameState.ContinueQueue();
    }

    public virtual void OnDiscarded()
    {

    }

    public virtual List<Bonus> GetAddedBonuses()
    {
        return new List<Bonus>();
    }
}
