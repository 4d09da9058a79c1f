/*
 * Checks that each of the 32 level assets holds the same objectives, goals, move limit and key as
 * LevelObjectives' tables, and that no 33rd asset exists. It then tests how the table handles
 * stars and keys it does not know. Tests in the assembly run one at a time, because they share
 * static game state that Host.Reset and Fresh set up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTableTests {
    [Fact]
    public void EachLevelAssetCarriesItsTableValuesAndUnknownKeysFallBack() {
        Host.Reset();
        // Keys are four-digit strings: n = 7 gives "0007", matching the asset file names.
        for (int n = 1; n <= 32; n++) {
            string key = n.ToString("D4");
            LevelScriptableObject asset = Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + key);
            Assert.Equal(LevelObjectives.SetObjectivesList(key), asset.objectives);
            Assert.Equal(LevelObjectives.SetObjectiveGoalsList(key), asset.objectiveGoals);
            Assert.Equal(LevelObjectives.SetMoveLimit(key), asset.moveLimit);
            Assert.Equal(key, asset.level);
        }
        // Levels stop at 0032.
        Assert.Null(Resources.Load<LevelScriptableObject>("Level Scriptable Objects/0033"));

        // Stars set for a known key can be read back.
        LevelObjectives.SetStars("0007", 2);
        Assert.Equal(2, LevelObjectives.GetStars("0007"));
        Assert.Equal(new List<int> { 3, 3, 1 }, LevelObjectives.SetObjectiveGoalsList("0003"));
        Assert.Equal(16, LevelObjectives.SetMoveLimit("0003"));

        // "7" is not "0007": stars set under it are not kept, reading gives 0, and the move limit
        // falls back to 1.
        LevelObjectives.SetStars("7", 3);
        Assert.Equal(0, LevelObjectives.GetStars("7"));
        Assert.Equal(1, LevelObjectives.SetMoveLimit("7"));
        // An unknown key gets the very same list instances as 0004, not copies.
        Assert.Same(LevelObjectives.SetObjectivesList("0004"), LevelObjectives.SetObjectivesList("7"));
        Assert.Same(LevelObjectives.SetObjectiveGoalsList("0004"), LevelObjectives.SetObjectiveGoalsList("7"));
    }
}
