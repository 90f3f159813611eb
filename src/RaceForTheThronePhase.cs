/*
 * Ends the game by locking the game state and totalling hull, crystal and reputation points from
 * every player's bonuses. It then shows a victory UI built from those totals, with the winner
 * flagged.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Race for the Throne Phase", menuName = "Phases/Race for the Throne Phase")]
public class RaceForTheThronePhase : Phase
{

    public RaceForTheThroneUI victoryUiPrefab;

    public RaceForTheThroneUI victoryUi { get; set; }

    public override void StartPhase()
    {
        GameState.locked = true;
        Prompt.DisplayTitle("The Race for the Throne");
        Prompt.DisplaySubtitle("Is Complete!");

        Dictionary<Player, RaceInfo> infos = new Dictionary<Player, RaceInfo>();
        Player winner = null;
        // Starting at -1 lets a total of 0 win. Totals are compared with >, so on a tie the
        // earlier player in the list stays the winner; for example, totals 3, 5, 5 pick the second
        // player.
        int maxScore = -1;

        // Count up victory points for all players
        foreach (Player player in Scene.data.players) {
            RaceInfo info = new RaceInfo();
            info.hullPts = player.GetBonusCount(Scene.data.bonusList.hullBonus, player.AllBonuses);
            info.crystalPts = player.GetBonusCount(Scene.data.bonusList.crystalsBonus, player.AllBonuses);
            info.repPts = player.GetBonusCount(Scene.data.bonusList.reputationBonus, player.AllBonuses);

            if (info.TotalVicPts > maxScore) {
                winner = player;
                maxScore = info.TotalVicPts;
            }

            infos.Add(player, info);
        }

        // There is no winner only when there are no players or every total is below 0; then only
        // an error is logged.
        if (winner) {
            infos[winner].winner = true;
            victoryUi = GameObject.Instantiate(victoryUiPrefab);
            // Passing false keeps the prefab's local layout under the canvas rather than its world
            // position.
            victoryUi.transform.SetParent(Scene.data.mainCanvas.transform, false);
            victoryUi.InitializeInstance(infos);
            return;
        }
        else {
            Debug.LogError("No player could be identified as the winner... should never happen!");
        }
    }
}
