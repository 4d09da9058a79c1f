/*
 * Tests the prototype boards: the candy board's neighbour and pair-check tables and its
 * match-and-refill, the click board's falling columns, and the TextScroll typing coroutine. Candy
 * cells are read through candyLists by column and row, and click-board tiles through Game.Tile.
 * Each test drives a manager directly or through click commands, then asserts on the board and
 * score.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PrototypeRuleTests {
    /// <summary>
    /// Gets the candy at column q, row r.
    /// </summary>
    static Candy C(int q, int r) => CandyManager.cm.candyLists[q].candies[r].GetComponent<Candy>();

    /// <summary>
    /// A missing check becomes null, so rows of checks compare as plain arrays.
    /// </summary>
    static GameObject[] Pair(Candy.Checks check) => check == null ? null : check.candies;

    [Fact]
    public void CandyChecksPairNeighbouringNeighboursAndStopAtTheEdge() {
        Fresh.Load("Candy Board", 1);
        GameObject G(int q, int r) => C(q, r).gameObject;
        Candy oddCorner = C(5, 0);
        // In the corner cell (5, 0) only neighbours 3 and 4 exist, so only check 3, which pairs
        // them, is made.
        Assert.Equal(new[] { null, null, null, G(5, 1), G(4, 0), null }, oddCorner.neighbors);
        Assert.Equal(new[] { null, null, null, new[] { G(5, 1), G(4, 0) }, null, null }, oddCorner.checksList.Select(Pair));
        // Everywhere: neighbours one tile step away, check i = neighbours i and i + 1 (null when either is off the board).
        for (int i = 0; i < 36; i++) {
            Candy c = C(i / 6, i % 6);
            for (int n = 0; n < 6; n++) {
                GameObject a = c.neighbors[n], b = c.neighbors[(n + 1) % 6];
                if (a != null) {
                    Assert.Equal(0.866, Vector2.Distance(a.transform.position, c.transform.position), 2);
                }
                Assert.Equal(a == null || b == null ? null : new[] { a, b }, Pair(c.checksList[n]));
            }
        }
        // An inner cell has all six neighbours, each a different tile.
        Assert.Equal(6, C(2, 2).neighbors.Distinct().Count(g => g != null));
        PlayKit.Clean();
    }

    [Fact]
    public void MatchAndRefillShiftsAColumnOncePerMarkAndScoresEachTile() {
        Fresh.Load("Candy Board", 2);
        CandyManager cm = CandyManager.cm;
        // Spin tags each tile's contents in column 2 (rows 0..5 -> 1..6); swap carries it down.
        for (int r = 0; r < 6; r++) {
            C(2, r).spin = r + 1;
        }
        List<string> colors = Enumerable.Range(0, 6).Select(r => C(2, r).colorName).ToList();
        List<Color> tints = Enumerable.Range(0, 6).Select(r => C(2, r).GetComponent<SpriteRenderer>().color).ToList();
        List<string> column3 = Enumerable.Range(0, 6).Select(r => C(3, r).colorName).ToList();
        // Marks rows 1 and 3 of column 2 for removal.
        cm.refillList[2].candies[1] = C(2, 1).gameObject;
        cm.refillList[2].candies[3] = C(2, 3).gameObject;
        cm.matchAndRefill();

        // Each mark shifts the rows above it down one. The survivors from rows 0, 2, 4 and 5
        // (spins 1, 3, 5, 6) fill rows 2 to 5, and rows 0 and 1 take fresh contents with spin 0.
        Assert.Equal(new[] { 0f, 0f, 1f, 3f, 5f, 6f }, Enumerable.Range(0, 6).Select(r => C(2, r).spin));
        Assert.Equal(new[] { colors[0], colors[2], colors[4], colors[5] }, Enumerable.Range(2, 4).Select(r => C(2, r).colorName));
        Assert.Equal(new[] { tints[0], tints[2], tints[4], tints[5] }, Enumerable.Range(2, 4).Select(r => C(2, r).GetComponent<SpriteRenderer>().color));
        // The refilled top cells get one of four colour names and an empty flavour.
        Assert.All(new[] { C(2, 0), C(2, 1) }, c => Assert.Contains(c.colorName, new[] { "blue", "electron", "green", "red" }));
        Assert.Equal("", C(2, 0).flavor);
        // Column 3 had no marks, so it keeps its colours.
        Assert.Equal(column3, Enumerable.Range(0, 6).Select(r => C(3, r).colorName));
        Assert.Equal("Shrink", C(2, 3).GetComponent<Animator>().lastTrigger);
        Assert.Equal("Idle", C(2, 0).GetComponent<Animator>().lastTrigger);
        // The marks are cleared once they are used.
        Assert.All(cm.refillList, l => Assert.All(l.candies, Assert.Null));
        // The score of 2000 is 1000 for each of the two removed tiles.
        Assert.Equal(2000, GameManager.gm.score);
        PlayKit.Clean();
    }

    static NewQuark N(int q, int r) => Game.Tile(q, r).GetComponent<NewQuark>();

    static void Click(params (int q, int r)[] cells) {
        foreach ((int q, int r) in cells) {
            Game.Run("click " + q + " " + r);
        }
    }

    [Fact]
    public void TheClickBoardFallsEachColumnPastItsRemovedTiles() {
        Fresh.Load("New Quark Board", 1);
        NewQuarkManager nqm = NewQuarkManager.qm;
        // Records the tile object in each cell before the clicks, to tell moved tiles from new
        // ones.
        Dictionary<(int, int), GameObject> before = Enumerable.Range(0, 36).ToDictionary(i => (i / 6, i % 6), i => Game.Tile(i / 6, i % 6));
        // Two tiles apart in column 2 and one in column 4; the board has no adjacency rule.
        N(2, 1).colorName = "red";
        N(2, 4).colorName = "green";
        N(4, 0).colorName = "blue";
        Click((2, 1), (2, 4), (4, 0));
        Assert.Equal(3000, GameManager.gm.score);
        // Column 2's survivors are the same objects, fallen to rows 2 to 5 in their old order,
        // while its two top cells and column 4's top cell hold new objects.
        Assert.Equal(new[] { before[(2, 0)], before[(2, 2)], before[(2, 3)], before[(2, 5)] }, Enumerable.Range(2, 4).Select(r => Game.Tile(2, r)));
        Assert.DoesNotContain(Game.Tile(2, 0), before.Values);
        Assert.DoesNotContain(Game.Tile(2, 1), before.Values);
        Assert.DoesNotContain(Game.Tile(4, 0), before.Values);
        // Column 4 lost only its top tile, so rows 1 to 5 keep their tiles.
        Assert.Equal(Enumerable.Range(1, 5).Select(r => before[(4, r)]), Enumerable.Range(1, 5).Select(r => Game.Tile(4, r)));
        // The cell list is built from the click board, because PlayKit.Cells reads QuarkManager's
        // board instead.
        PlayKit.FullBoard(nqm.quarks.Select(g => (g, g.GetComponent<NewQuark>().q, g.GetComponent<NewQuark>().r)).ToList());

        PlayKit.Clean();
    }

    [Fact]
    public void TextScrollTypesOneCharacterAFrame() {
        Fresh.Load("Candy Board", 1);
        Text text = GameManager.gm.scoreText;
        text.text = "Quark";
        // The first character shows before any frame passes, so the seen list starts at "Q".
        GameManager.gm.StartCoroutine(TextScroll.ScrollText(text, text.text));
        List<string> seen = new List<string> { text.text };
        for (int i = 0; i < 5; i++) {
            Host.Frame();
            seen.Add(text.text);
        }
        // Four frames finish the word, the fifth brings no change, and by then the coroutine has
        // ended.
        Assert.Equal(new[] { "Q", "Qu", "Qua", "Quar", "Quark", "Quark" }, seen);
        Assert.Equal(0, Host.CoroutineCount);
    }
}
