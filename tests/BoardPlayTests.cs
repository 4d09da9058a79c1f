/*
 * Plays two prototype boards end to end and checks the state left after each step. Each test loads
 * a scene with Fresh.Load and then drives it in one of two ways: command strings through PlayKit's
 * Do, or Host mouse events followed by Game.Step frames. It then reads the result back from the
 * manager singletons, GameManager's score and the tiles' own components. The candy test compares
 * the board against a snapshot taken before the match. The quark tests rely on
 * UnityEngine.Object's == so that a destroyed tile compares equal to null.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static PlayKit;

/// <summary>
/// End to end: the two prototype boards as play/ builds them.
/// </summary>
public class BoardPlayTests {
    [Fact]
    public void CandyBoardMarksMatchingTrianglesShiftsTheirColumnsDownAndScores() {
        Fresh.Load("Candy Board", 1);
        CandyManager cm = CandyManager.cm;
        Candy At(int q, int r) => cm.candyLists[q].candies[r].GetComponent<Candy>();
        // Lists the 36 candies in row-major order, so i = 13 gives At(2, 1). The next two checks
        // prove that all 36 are different objects and that each candy's own q, r lead back to it.
        List<Candy> candies = Enumerable.Range(0, 36).Select(i => At(i / 6, i % 6)).ToList();
        Assert.Equal(36, candies.Distinct().Count());
        Assert.All(candies, c => Assert.Same(c, At(c.q, c.r)));
        Assert.Equal(50, Game.All().Count(g => g.name == "Pivot"));
        // At the corner candy (0, 0), only neighbour slots 1, 2 and 3 are filled, with the candies
        // at (1, 0), (1, 1) and (0, 1). Slots 0, 4 and 5 stay null.
        Assert.Equal(new[] { null, At(1, 0).gameObject, At(1, 1).gameObject, At(0, 1).gameObject, null, null }, At(0, 0).neighbors);
        Assert.Equal(new[] { false, true, true, false, false, false }, At(0, 0).checksList.Select(c => c != null));
        // The two inner candies have 12 non-null entries across neighbors and checksList together,
        // against 3 + 2 at the corner.
        Assert.All(new[] { At(2, 2), At(3, 3) }, c => Assert.Equal(12, c.neighbors.Count(n => n != null) + c.checksList.Count(x => x != null)));
        Assert.All(candies, c => Assert.Equal((GameManager.gm, cm), (c.GetComponent<QuarkOLD>().gm, c.GetComponent<QuarkOLD>().cm)));

        // Colours are saved before matching so that the order of the survivors in each column can
        // be checked after the refill.
        string[] before = candies.Select(c => c.colorName).ToArray();
        Do("send CheckNeigbors");
        // A candy counts as hit when, after CheckNeigbors, the refillList slot at its own q, r is
        // set.
        bool[] hit = candies.Select(c => cm.refillList[c.q].candies[c.r] != null).ToArray();
        // Marked exactly when one of its triangles holds a red, a green and a blue.
        Assert.Equal(candies.Select(c => c.checksList.Any(k => k != null && new[] { c.gameObject, k.candies[0], k.candies[1] }
            .Select(g => g.GetComponent<Candy>().colorName).OrderBy(n => n).SequenceEqual(new[] { "blue", "green", "red" }))), hit);
        // Guards against a board with no match, where the comparison above would pass with every
        // value false.
        Assert.Contains(true, hit);

        Do("send matchAndRefill");
        // The score is 1000 per marked candy, so 4 marked candies give 4000.
        Assert.Equal(1000 * hit.Count(h => h), GameManager.gm.score);
        Assert.All(candies, c => Assert.Null(cm.refillList[c.q].candies[c.r]));
        for (int q = 0; q < 6; q++) {
            // What was not matched slides to the bottom in order; new tiles fill the top.
            string[] kept = Enumerable.Range(q * 6, 6).Where(i => !hit[i]).Select(i => before[i]).ToArray();
            // Example: if a column was hit at rows 2 and 4, kept holds the old colours of rows 0,
            // 1, 3 and 5. These must now sit in rows 2 to 5, in that order.
            Assert.Equal(kept, Enumerable.Range(6 - kept.Length, kept.Length).Select(r => At(q, r).colorName));
        }
    }

    [Fact]
    public void NewQuarkBoardTakesAClickedRgbTripleAndElectronsAndCyclesColours() {
        Fresh.Load("New Quark Board", 1);
        NewQuarkManager m = NewQuarkManager.qm;
        // The snapshot pairs each tile object with its q and r, so replacing or moving any tile
        // makes two snapshots unequal.
        List<(GameObject, int, int)> Board() => m.quarks.Select(g => (g, g.GetComponent<NewQuark>().q, g.GetComponent<NewQuark>().r)).ToList();
        FullBoard(Board());
        var before = Board();
        Do("click 0 0", "click 1 1", "click 3 0"); // red, red, green
        // These three clicks do not form a red-green-blue triple, so nothing moves or scores.
        // Every toCheck entry compares equal to null under UnityEngine.Object's ==, which also
        // treats a destroyed object as null.
        Assert.Equal(before, Board());
        Assert.Equal(0, GameManager.gm.score);
        Assert.All(m.toCheck, g => Assert.True(g == null));

        GameObject[] triple = { Game.Tile(0, 0), Game.Tile(3, 0), Game.Tile(1, 0) };
        Assert.Equal(new[] { "red", "green", "blue" }, triple.Select(g => g.GetComponent<NewQuark>().colorName));
        // The Animators are taken before the click, because the tiles are destroyed afterwards.
        // Each of them must have received the Shrink trigger.
        Animator[] shrink = triple.Select(g => g.GetComponent<Animator>()).ToArray();
        Do("click 0 0", "click 3 0", "click 1 0");
        // One triple scores 3000, that is 1000 per tile.
        Assert.Equal(3000, GameManager.gm.score);
        Assert.All(triple, g => Assert.True(g == null));
        Assert.All(shrink, a => Assert.Equal("Shrink", a.lastTrigger));
        FullBoard(Board());

        // A triple clicked while another shrinks gets its own pass; clicking the shrinking one again queues nothing.
        GameObject[] Rgb(GameObject[] not) => new[] { "red", "green", "blue" }.Select(c => m.quarks.Except(not).First(g => g.GetComponent<NewQuark>().colorName == c)).ToArray();
        // Rgb takes the first red, green and blue tiles in m.quarks that are not in not. Passing
        // first as not makes second disjoint from it.
        GameObject[] first = Rgb(new GameObject[0]), second = Rgb(first);
        // One press: mouse down on the tile's screen point, one frame, release, one more frame.
        void Press(GameObject g) { Host.MouseDown(Game.ScreenPoint(g)); Game.Step(); Host.MouseUp(); Game.Step(); }
        // Nine presses: the first triple, the same three tiles again, then the second triple.
        first.Concat(first).Concat(second).ToList().ForEach(Press);
        Do("wait 3");
        // 9000 = 3000 from the earlier match + 3000 + 3000. The repeated presses on the first
        // triple add no third score.
        Assert.Equal(9000, GameManager.gm.score);
        Assert.All(first.Concat(second), g => Assert.True(g == null));
        FullBoard(Board());

        List<GameObject> electrons = GameObject.FindGameObjectsWithTag("electron").ToList();
        Do("send DestroyElectrons");
        // DestroyElectrons removes at least one electron but not all of them, and the score stays
        // at 9000.
        Assert.InRange(electrons.Count(g => g == null), 1, electrons.Count - 1);
        Assert.Equal(9000, GameManager.gm.score);
        FullBoard(Board());

        NewQuark tile = m.quarks.Select(g => g.GetComponent<NewQuark>()).First(n => n.colorName == "red");
        // Each ChangeQuark steps the tile red → green → blue → red. The SpriteRenderer colour must
        // match each name.
        foreach ((string name, Color color) in new[] { ("green", new Color(0, 1, 0)), ("blue", new Color(0, 0, 1)), ("red", new Color(1, 0, 0)) }) {
            Do("send ChangeQuark " + tile.q + " " + tile.r);
            Assert.Equal((name, color), (tile.colorName, tile.GetComponent<SpriteRenderer>().color));
        }
    }

    [Fact]
    public void DestroyTestLogsEachFrameThePointerIsOverIt() {
        Fresh.Load("New Quark Board", 1);
        // Only log lines that are exactly "myguy?" are counted.
        int Logged() => Host.Log.Count(line => line == "myguy?");
        int start = Logged();
        Host.MouseMove(Game.ScreenPoint(Game.Tile(2, 2)));
        // With the pointer resting on tile (2, 2), each of the three frames adds exactly one line.
        for (int i = 0; i < 3; i++) {
            Game.Step();
        }
        Assert.Equal(start + 3, Logged());
        // At screen point (2, 2) the pointer is no longer over the tile, so the two further frames
        // log nothing.
        Host.MouseMove(new Vector2(2, 2));
        Game.Step();
        Game.Step();
        Assert.Equal(start + 3, Logged());
    }
}
