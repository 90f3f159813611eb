/*
 * Draws one card from the owner's starting deck for each matching bonus on the upgrades in this
 * card's slots, matched by name, then continues the queue. Two slot upgrades that each carry the
 * bonus once give two draws. With no match it continues without drawing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Draw Cards Per Bonus", menuName = "Data/Effects/Draw Cards Per Bonus")]
public class DrawCardsPerBonusEffect : OrderEffect
{
    public Bonus bonus;

    public override void OnPlayed()
    {
        int bonusCount = 0;

        foreach (Slot slot in owner.slots)
        {
            if (slot.upgrade != null)
            {
                foreach (Bonus slotBonus in slot.upgrade.bonuses)
                {
                    if (slotBonus.name == bonus.name)
                    {
                        bonusCount++;
                    }
                }
            }
        }

        Scene.data.StartCoroutine(DrawEffect.Draw(owner.owner.startingDeck, bonusCount, () =>
        {
            GameState.ContinueQueue();
        }));
    }
}
