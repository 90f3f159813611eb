/*
 * A blank card asset that also carries a list of conditional options.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "New Advisor", menuName = "Data/Advisor Card")]
public class AdvisorCard : BlankCard
{
    public List<ConditionalOption> options = new List<ConditionalOption>();
}
