/*
 * Counts the chosen bonus across this card's slot upgrades, matched by name. It adds that count
 * divided by bonusDivisor of another bonus to either the card's player or their opponent. Then it
 * refreshes that player's bonuses and continues the queue.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Modify Bonus", menuName = "Data/Effects/Modify Bonus")]
public class ModifyBonusPerBonusEffect : OrderEffect
{
    public Bonus bonusToCount;
    public Bonus bonusToModify;
    public int bonusDivisor = 1;
    public bool modifyOpponentNotSelf;

    public override void OnPlayed()
    {
        Player opponent = Scene.data.gameState.defender == owner.owner ? Scene.data.gameState.attacker : Scene.data.gameState.defender;

        Player target = modifyOpponentNotSelf ? opponent : owner.owner;

        int bonusCount = 0;

        foreach (Slot slot in owner.slots)
        {
            if (slot.upgrade != null)
            {
                foreach (Bonus slotBonus in slot.upgrade.bonuses)
                {
                    if (slotBonus.name == bonusToCount.name)
                    {
                        bonusCount++;
                    }
                }
            }
        }

        if (bonusCount > 0)
        {
            // Integer division drops the remainder, so 5 matches with a divisor of 2 add 2.
            target.AddSharedBonus(bonusToModify.Index, bonusCount / bonusDivisor);
        }

        target.RegenerateBonuses();

        GameState.ContinueQueue();
    }
}
