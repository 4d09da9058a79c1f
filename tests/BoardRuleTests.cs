/*
 * Checks the rules of the numbered levels. The tests cover neighbour lookup and the RGB test, the
 * shifting weights behind each new tile, the falling and refilling of columns, level 0001's
 * scripted refills, the flavour and spin test on a triple, the anti-quark tray and meson labels.
 * RuleKit supplies level assets, extra quarks built by the game, and a snapshot-and-compare for
 * falls. Each test loads a level with Fresh.Load, and all but the neighbour test end with
 * PlayKit.Clean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Small helpers the rule tests share.</summary>
static class RuleKit {
    /// <summary>
    /// The stub Resources.Load caches each asset by path and returns that same object on every
    /// call. An edit made to the returned asset is therefore still seen by the next board that
    /// loads it.
    /// </summary>
    public static LevelScriptableObject Asset(string key) => Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + key);

    /// <summary>A quark off the board, made by the game, with the given flavour and spin.</summary>
    public static Quark Make(eFlavor flavor, float spin = 0, eColor color = eColor.red) {
        // The colour becomes the third argument: red 2, green 1, anything else 0. This is the same
        // index order (blue, green, red) that AssertBoardIs uses.
        Quark q = QuarkManager.qm.MakeQuark(-9, -9, color == eColor.red ? 2 : color == eColor.green ? 1 : 0, 0, 0).GetComponent<Quark>();
        q.flavor = flavor;
        q.spin = spin;
        return q;
    }

    /// <summary>The board's 36 cells by (q, r).</summary>
    public static Dictionary<(int, int), GameObject> Board() =>
        Enumerable.Range(0, 36).ToDictionary(i => (i / 6, i % 6), i => Game.Tile(i / 6, i % 6));

    /// <summary>Each column lost its removed tiles, the others fell in order, new tiles fill the top, each snapped to its cell.</summary>
    public static void AssertFell(Dictionary<(int, int), GameObject> before, ICollection<GameObject> removed) {
        for (int q = 0; q < 6; q++) {
            // The old tiles of this column from r = 0 upward, with the removed ones left out.
            List<GameObject> kept = Enumerable.Range(0, 6).Select(r => before[(q, r)]).Where(g => !removed.Contains(g)).ToList();
            // Example: if two tiles of the column were removed, rows 0 and 1 must hold objects
            // that are not in the snapshot, and rows 2 to 5 must hold kept[0] to kept[3].
            int fresh = 6 - kept.Count;
            for (int r = 0; r < 6; r++) {
                GameObject now = Game.Tile(q, r);
                Assert.NotNull(now);
                if (r < fresh) {
                    Assert.DoesNotContain(now, before.Values);
                } else {
                    Assert.Same(kept[r - fresh], now);
                }
            }
        }
        PlayKit.FullBoard();
    }
}

public class BoardRuleTests {
    [Fact]
    public void NeighboursFollowColumnParityAndTheSecondTileIsTheCentre() {
        // Level 0001's fixed board: column 2 is B E B R G B from the top, column 1 E B E B E B.
        Fresh.Load("0001", 1);
        QuarkManager qm = QuarkManager.qm;
        // The two centres differ only by one in their first index, so both parities of Neighbor
        // are exercised.
        foreach ((int q, int r) centre in new[] { (2, 3), (3, 3) }) {
            GameObject c = Game.Tile(centre.q, centre.r);
            List<(int, int)> cells = new List<(int, int)>();
            foreach (eNeighbor n in Enum.GetValues(typeof(eNeighbor))) {
                int[] spot = qm.Neighbor(c, n);
                cells.Add((spot[0], spot[1]));
                // Every neighbour is one tile step (0.866) away on the drawn board.
                Assert.Equal(0.866, Vector2.Distance(Game.Tile(spot[0], spot[1]).transform.position, c.transform.position), 2);
            }
            // Six different cells means no two directions resolve to the same cell.
            Assert.Equal(6, cells.Distinct().Count());
        }
        // Parity shifts the second index: direction Two from (2, 3) gives (3, 3), but from (3, 3)
        // it gives (4, 2). Direction Five from (2, 3) gives (1, 4), and from (3, 3) it gives (2,
        // 3).
        Assert.Equal(new[] { 3, 3 }, qm.Neighbor(Game.Tile(2, 3), eNeighbor.Two));
        Assert.Equal(new[] { 4, 2 }, qm.Neighbor(Game.Tile(3, 3), eNeighbor.Two));
        Assert.Equal(new[] { 1, 4 }, qm.Neighbor(Game.Tile(2, 3), eNeighbor.Five));
        Assert.Equal(new[] { 2, 3 }, qm.Neighbor(Game.Tile(3, 3), eNeighbor.Five));

        GameObject red = Game.Tile(2, 3), green = Game.Tile(2, 4), blue = Game.Tile(2, 5), sideBlue = Game.Tile(1, 5), electron = Game.Tile(1, 4);
        // Order matters: only the middle argument has to touch the other two, so putting blue or
        // red in the middle fails.
        Assert.True(qm.AreNeighbors(red, green, blue));
        Assert.False(qm.AreNeighbors(red, blue, green));
        Assert.False(qm.AreNeighbors(green, blue, red));
        // The outer two need not touch each other: (2,3) and (1,5) only touch the centre (2,4).
        Assert.True(qm.AreNeighbors(red, green, sideBlue));
        // The reversed order blue, green, red is still accepted.
        Assert.True(qm.CheckRGB(blue, green, red));
        Assert.True(qm.CheckRGB(red, green, sideBlue));
        // Fails where AreNeighbors failed, with blue in the middle.
        Assert.False(qm.CheckRGB(red, blue, green));
        // An electron in a slot is refused, as is a second blue in the last case.
        Assert.False(qm.CheckRGB(red, green, electron));
        Assert.False(qm.CheckRGB(blue, green, sideBlue));
    }

    // The documented weights, replayed on the same random stream: colour 25 each, a pick moves 6 out
    // and 2 into each other; two flavours 50 each moving 8; three 33 each, -6 / +3; spin up 50, -8 / +8.
    static List<(int color, int flavor, int spin)> Weights(int seed, int flavors, bool spin) {
        // The replay only lines up if the game draws from the same seeded stream in this order for
        // each tile: colour, then flavour, then spin when the level has spin.
        System.Random rng = new System.Random(seed);
        int[] color = { 25, 25, 25, 25 }, flavor = Enumerable.Repeat(flavors == 2 ? 50 : 33, flavors).ToArray();
        int up = 50;
        List<(int, int, int)> picks = new List<(int, int, int)>();
        for (int i = 0; i < 36; i++) {
            // Example: with weights {19, 27, 27, 27}, a draw of 50 skips 19 and then 27 and lands
            // in bucket 2.
            int c = Bucket(rng.Next(0, color.Sum()), color);
            // The picked colour loses 6 and each of the other three gains 2, so the total stays at
            // 100. The first red pick, for instance, leaves {25, 25, 19, 27}.
            for (int k = 0; k < 4; k++) color[k] += k == c ? -6 : 2;
            int f = Bucket(rng.Next(0, flavor.Sum()), flavor);
            // With two flavours the pick loses 8 and the other gains 8, keeping 100. With three
            // the pick loses 6 and each other gains 3, keeping 99.
            for (int k = 0; k < flavors; k++) flavor[k] += flavors == 2 ? (k == f ? -8 : 8) : (k == f ? -6 : 3);
            int s = -1;
            if (spin) {
                // A draw below up gives spin pick 0. up then falls by 8, or rises by 8 after a
                // pick of 1.
                s = rng.Next(0, 100) < up ? 0 : 1;
                up += s == 0 ? -8 : 8;
            }
            // Without spin, s stays -1, which AssertBoardIs reads as spin 0.
            picks.Add((c, f, s));
        }
        return picks;
    }

    /// <summary>
    /// Walks past each weight that v reaches, subtracting it as it goes. The last bucket takes
    /// whatever remains without a check.
    /// </summary>
    static int Bucket(int v, int[] weights) {
        int i = 0;
        while (i < weights.Length - 1 && v >= weights[i]) {
            v -= weights[i++];
        }
        return i;
    }

    static void AssertBoardIs(List<(int color, int flavor, int spin)> picks, eFlavor[] flavors) {
        // Indexed in the order the weight arrays use: blue, green, red, electron.
        eColor[] colors = { eColor.blue, eColor.green, eColor.red, eColor.electron };
        for (int i = 0; i < 36; i++) {
            Quark t = PlayKit.Q(i / 6, i % 6);
            Assert.Equal(colors[picks[i].color], t.colorName);
            // Electrons are checked for colour only.
            if (t.colorName != eColor.electron) {
                Assert.Equal(flavors[picks[i].flavor], t.flavor);
                // Spin pick -1 gives 0, 0 gives 0.5, and 1 gives -0.5.
                Assert.Equal(picks[i].spin < 0 ? 0f : picks[i].spin == 0 ? 0.5f : -0.5f, t.spin);
            }
        }
    }

    [Fact]
    public void MakeQuarkPicksColourFlavourAndSpinByTheShiftingWeights() {
        Fresh.Load("0004", 11);
        // Level 0004 has two flavours and no spin.
        AssertBoardIs(Weights(11, 2, false), RuleKit.Asset("0004").flavors);
        // Three flavours (no level has them): the asset is changed before the board is built again.
        RuleKit.Asset("0004").flavors = new[] { eFlavor.up, eFlavor.down, eFlavor.strange };
        // The edit lives on the cached asset object, so the board rebuilt with 12 draws from three
        // flavours.
        Game.Load("0004", 12);
        AssertBoardIs(Weights(12, 3, false), RuleKit.Asset("0004").flavors);
        // Level 0022 is replayed with spin draws.
        Fresh.Load("0022", 13);
        AssertBoardIs(Weights(13, 2, true), RuleKit.Asset("0022").flavors);
        PlayKit.Clean();
    }

    [Fact]
    public void RefillAndFallFillEachColumnFromTheTop() {
        Fresh.Load("0004", 5);
        QuarkManager qm = QuarkManager.qm;
        // A red-green-blue triple with two tiles in one column.
        GameObject[] pick = null;
        // Each tile is tried as the middle b. Its existing neighbours are searched for an a and c
        // that pass CheckRGB, with a sharing b's first index so that one column loses two tiles.
        foreach (GameObject b in qm.quarks) {
            List<GameObject> around = Enum.GetValues(typeof(eNeighbor)).Cast<eNeighbor>().Select(n => qm.Neighbor(b, n))
                .Select(s => Game.Tile(s[0], s[1])).Where(g => g != null).ToList();
            pick = (from a in around from c in around
                    where a != c && qm.CheckRGB(a, b, c) && a.GetComponent<Quark>().q == b.GetComponent<Quark>().q
                    select new[] { a, b, c }).FirstOrDefault();
            if (pick != null) {
                break;
            }
        }
        Assert.NotNull(pick);
        Dictionary<(int, int), GameObject> before = RuleKit.Board();
        // The command lists the three tiles as index pairs, for example "select 2 3 2 4 1 5".
        Game.Run("select " + string.Join(" ", pick.Select(g => g.GetComponent<Quark>()).Select(x => x.q + " " + x.r)));
        RuleKit.AssertFell(before, pick);
        // One match leaves 25 moves on level 0004, the same count the spin test sees after its
        // accepted triple there.
        Assert.Equal(25, GameManager.gm.moves);
        PlayKit.Clean();
    }

    [Fact]
    public void LevelOneRefillScriptsItsFirstAndLaterRefills() {
        // Column 0 and 2: B E B R G B; column 1: E B E B E B.
        Fresh.Load("0001", 1);
        Dictionary<(int, int), GameObject> before = RuleKit.Board();
        // From the layout above: red (2, 3), green (2, 4) and blue (1, 5), so column 2 loses two
        // tiles and column 1 loses one.
        GameObject[] first = { Game.Tile(2, 3), Game.Tile(2, 4), Game.Tile(1, 5) };
        Game.Run("select 2 3 2 4 1 5");
        RuleKit.AssertFell(before, first);
        // First call: the first new tile of column 2 (now at row 1) is red, the rest blue, none touchable.
        Assert.Equal(eColor.red, PlayKit.Q(2, 1).colorName);
        Assert.Equal(eColor.blue, PlayKit.Q(2, 0).colorName);
        Assert.Equal(eColor.blue, PlayKit.Q(1, 0).colorName);
        // After the first refill, none of the new tiles can be touched: their Collider2D
        // components are off.
        Assert.All(new[] { (2, 0), (2, 1), (1, 0) }, c => Assert.False(Game.Tile(c.Item1, c.Item2).GetComponent<Collider2D>().enabled));

        before = RuleKit.Board();
        // Column 1 fell by one, so (1, 4) now holds its old row 3, a blue. Together with red (0,
        // 3) and green (0, 4) from the untouched column 0, this forms another red-green-blue
        // triple.
        GameObject[] second = { Game.Tile(0, 3), Game.Tile(0, 4), Game.Tile(1, 4) };
        Game.Run("select 0 3 0 4 1 4");
        RuleKit.AssertFell(before, second);
        // Later calls: the first new tile of column 0 is green, the rest blue, all touchable.
        Assert.Equal(eColor.green, PlayKit.Q(0, 1).colorName);
        Assert.Equal(eColor.blue, PlayKit.Q(0, 0).colorName);
        Assert.Equal(eColor.blue, PlayKit.Q(1, 0).colorName);
        Assert.All(new[] { (0, 0), (0, 1), (1, 0) }, c => Assert.True(Game.Tile(c.Item1, c.Item2).GetComponent<Collider2D>().enabled));
        // Two matches at 3000 each.
        Assert.Equal(6000, GameManager.gm.score);
        PlayKit.Clean();
    }

    /// <summary>
    /// Fills toCheck directly and runs the check, with no clicks or frames in between.
    /// </summary>
    static void Check(Quark a, Quark b, Quark c) {
        QuarkManager.qm.toCheck = new List<GameObject> { a.gameObject, b.gameObject, c.gameObject };
        QuarkManager.qm.CheckQuarks();
    }

    /// <summary>
    /// Rewrites the tiles at (2, 2), (2, 3) and (2, 4) as red, green and blue with the given
    /// flavours and spins. The caller can then reuse the same three objects.
    /// </summary>
    static Quark[] Triple(eFlavor f1, eFlavor f2, eFlavor f3, float s1, float s2, float s3) {
        Quark[] t = { PlayKit.Q(2, 2), PlayKit.Q(2, 3), PlayKit.Q(2, 4) };
        eColor[] colors = { eColor.red, eColor.green, eColor.blue };
        eFlavor[] flavors = { f1, f2, f3 };
        float[] spins = { s1, s2, s3 };
        for (int i = 0; i < 3; i++) {
            t[i].colorName = colors[i];
            t[i].flavor = flavors[i];
            t[i].spin = spins[i];
        }
        return t;
    }

    [Fact]
    public void OnlySameFlavoursWithMixedSpinsOnASpinLevelAreRefused() {
        Fresh.Load("0022", 2);
        QuarkManager qm = QuarkManager.qm;
        // Quarks made by the game, away from the board cells.
        Quark u = RuleKit.Make(eFlavor.up), d = RuleKit.Make(eFlavor.down);
        Assert.True(ObjectiveManager.om.CheckDelta(u, RuleKit.Make(eFlavor.up), RuleKit.Make(eFlavor.up)));
        Assert.True(ObjectiveManager.om.CheckDelta(d, RuleKit.Make(eFlavor.down), RuleKit.Make(eFlavor.down)));
        // u appears twice, so two up quarks and one down are refused.
        Assert.False(ObjectiveManager.om.CheckDelta(u, u, d));

        // Aligned: a Delta++ (slot 3 of 0022), taken.
        Quark[] t = Triple(eFlavor.up, eFlavor.up, eFlavor.up, -0.5f, -0.5f, -0.5f);
        Check(t[0], t[1], t[2]);
        Assert.Equal(3, qm.quarksToEmpty.Count);
        Assert.Equal(3, qm.objectiveIndex);
        Assert.Equal(29, GameManager.gm.moves);
        // Mixed flavours with mixed spins are not refused.
        qm.quarksToEmpty.Clear();
        // Rewrites the same three tiles that t already holds.
        Triple(eFlavor.up, eFlavor.up, eFlavor.down, 0.5f, -0.5f, 0.5f);
        Check(t[0], t[1], t[2]);
        Assert.Equal(3, qm.quarksToEmpty.Count);

        // No spin level: the spins are not looked at.
        Fresh.Load("0004", 2);
        t = Triple(eFlavor.down, eFlavor.down, eFlavor.down, 0.5f, -0.5f, 0.5f);
        Check(t[0], t[1], t[2]);
        Assert.Equal(3, QuarkManager.qm.quarksToEmpty.Count);
        Assert.Equal(3, QuarkManager.qm.objectiveIndex);
        Assert.Equal(25, GameManager.gm.moves);
        PlayKit.Clean();
    }

    /// <summary>
    /// One entry per AntiHex root, with its child's antiIndex and its position, sorted by index.
    /// </summary>
    static List<(int index, float x, float y)> Tray() =>
        GameObject.FindGameObjectsWithTag("AntiHex").Select(g => (g.GetComponentInChildren<AntiQuark>().antiIndex, g.transform.position.x, g.transform.position.y))
            .OrderBy(a => a.Item1).ToList();

    static GameObject RedTile() => QuarkManager.qm.quarks.First(g => g.GetComponent<Quark>().colorName == eColor.red);

    [Fact]
    public void TheTrayHoldsThreeAntiQuarksAndClosesTheGapOfEachUsedSlot() {
        for (int used = 0; used < 3; used++) {
            Fresh.Load("0007", 3);
            QuarkManager qm = QuarkManager.qm;
            // Four are requested, but the tray keeps three.
            for (int i = 0; i < 4; i++) {
                qm.MakeAntiQuark(true, 0);
            }
            Assert.Equal(3, qm.antiCount);
            List<(int index, float x, float y)> tray = Tray();
            Assert.Equal(new[] { 0, 1, 2 }, tray.Select(a => a.index));
            for (int i = 0; i < 3; i++) {
                // Slot positions step left by 0.845: 4.1, 3.255 and 2.41, all at y 1.85.
                Assert.Equal(4.1f - 0.845f * i, tray[i].x, 3);
                Assert.Equal(1.85f, tray[i].y, 3);
            }

            Quark red = RedTile().GetComponent<Quark>();
            // Each pass of the loop drags a different slot (0, 1 or 2) onto a red tile.
            Game.Run("drag " + used + " " + red.q + " " + red.r);
            Assert.Equal(2, qm.antiCount);
            tray = Tray();
            // Whichever slot was used, the two that remain are renumbered 0 and 1 and moved into
            // the first two positions.
            Assert.Equal(new[] { 0, 1 }, tray.Select(a => a.index));
            Assert.Equal(4.1f, tray[0].x, 3);
            Assert.Equal(3.255f, tray[1].x, 3);
            // The next one takes the freed last slot.
            qm.MakeAntiQuark(true, 0);
            Assert.Equal(new[] { 0, 1, 2 }, Tray().Select(a => a.index));
            Assert.Equal(2.41f, Tray()[2].x, 3);
            PlayKit.Clean();
        }
    }

    [Fact]
    public void AMesonLabelNamesTheAntiAndTileFlavours() {
        Fresh.Load("0007", 4);
        // Each entry holds an anti flavour, a tile flavour and the expected label.
        var pairs = new[] {
            (eFlavor.up, eFlavor.up, "π0"), (eFlavor.down, eFlavor.up, "π+"), (eFlavor.up, eFlavor.strange, "K-"),
            (eFlavor.strange, eFlavor.charm, "D+s"), (eFlavor.charm, eFlavor.charm, "ηc"),
        };
        foreach ((eFlavor anti, eFlavor tile, string label) in pairs) {
            QuarkManager.qm.MakeAntiQuark(true, 0);
            // Single() requires that only the new tray root exists, so the previous drag must have
            // used up its anti-quark.
            GameObject root = GameObject.FindGameObjectsWithTag("AntiHex").Single();
            root.GetComponentInChildren<AntiQuark>().flavor = anti;
            Quark red = RedTile().GetComponent<Quark>();
            red.flavor = tile;
            string screen = Game.Run("drag 0 " + red.q + " " + red.r);
            // The label must appear as a whole line of the screen text that Game.Run returns, with
            // any trailing carriage return removed.
            Assert.Contains("labels: " + label, screen.Split('\n').Select(l => l.TrimEnd('\r')));
        }
        PlayKit.Clean();
    }
}
