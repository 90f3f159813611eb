/*
 * Loads a player's flagship card. It spawns the airship frame under the player, records the
 * flagship and the airship on the player and seats the card on the airship pivot. It also applies
 * the card's shared bonuses and, for the local human player only, creates the flagship and advisor
 * options.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlagshipDisplay : BlankDisplay
{
    [HideInInspector]
    public List<ConditionalOption> options = new List<ConditionalOption>();

    private FlagshipCard _flagshipCard;
    public FlagshipCard flagshipCard
    {
        get
        {
            // Cached on the first read after loading. While no card is set, the value stays null
            // and the cast is retried on the next read.
            if (_flagshipCard == null)
                _flagshipCard = (FlagshipCard)Card;

            return _flagshipCard;
        }
    }

    /// <summary>
    /// Replaces BlankDisplay's loading entirely, so Show is not called and only the front renderer
    /// is switched on.
    /// </summary>
    protected override void OnLoadCard()
    {
        if(owner is AIPlayer)
        {
            print("Loading flagship display for owner " + owner.name);
        }
        front.material = flagshipCard.face;

        // Setting flagship releases the other cards' loading, which waits on it to pick their back
        // material.
        owner.flagship = this;

        Airship airship = Instantiate(flagshipCard.airshipFramePrefab);

        airship.transform.parent = owner.transform;
        airship.transform.position = owner.airshipFrameStart.position;
        airship.transform.localRotation = Quaternion.identity;
        owner.airship = airship;

        SetStateParent(CardState.Type.CurrentWorld, owner.airship.pivot);
        SetPosition(airship.flagshipStart.localPosition);
        SetRotation(airship.flagshipStart.localRotation);
                
        foreach(BonusQuantityPair bonus in flagshipCard.bonuses)
        {
            owner.AddSharedBonus(bonus.bonus.Index, bonus.value);
        }

        front.enabled = true;

        if (photonView.IsMine && !(owner is AIPlayer))
        {
            options.AddRange(flagshipCard.options.CreateInstances());

            if(flagshipCard.advisor == null)
            {
                print("No advisor on " + name);
            }
            else
                options.AddRange(flagshipCard.advisor.options.CreateInstances());

            foreach (ConditionalOption option in options)
                option.InitializeInstance();
        }
    }
}
