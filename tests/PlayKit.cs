using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Small reads and commands the tests share: play's commands, objects found in the scene, the board.
/// </summary>
static class PlayKit {
    /// <summary>Runs play commands; each must be carried out (the screen comes back, not a message) and no
    /// script may throw.</summary>
    public static void Do(params string[] commands) {
        foreach (string command in commands) {
            string screen = Game.Run(command);
            Assert.True(screen.StartsWith("== "), command + ": " + screen);
            Clean();
        }
    }

    /// <summary>Presses and releases where no tile is.</summary>
    public static void Tap() {
        Do("tap");
    }

    public static T Get<T>(string name) where T : Component {
        return Game.All().First(g => g.name == name).GetComponent<T>();
    }

    public static GameObject Panel(string name) {
        return Scenes.Panels.First(p => p.name == name);
    }

    public static Quark Q(int q, int r) {
        return Game.Tile(q, r).GetComponent<Quark>();
    }

    public static List<Quark> Tiles() {
        return QuarkManager.qm.quarks.Select(g => g.GetComponent<Quark>()).ToList();
    }

    /// <summary>Each tile object with its cell, to tell whether anything moved or was replaced.</summary>
    public static List<(GameObject, int, int)> Cells() {
        return Tiles().Select(t => (t.gameObject, t.q, t.r)).ToList();
    }

    public static void Near(Vector2 expected, Vector2 actual) {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    /// <summary>36 tiles, one in each cell of the 6x6 grid, each resting where SetPosition puts its cell: columns
    /// 0.75 apart, rows 0.866 apart downwards, odd columns half a row higher.</summary>
    public static void FullBoard(List<(GameObject g, int q, int r)> cells = null) {
        cells ??= Cells();
        Assert.Equal(36, cells.Count);
        Assert.Equal(36, cells.Where(c => c.q >= 0 && c.q < 6 && c.r >= 0 && c.r < 6).Select(c => (c.q, c.r)).Distinct().Count());
        Assert.All(cells, c => Near(new Vector2(c.q * 0.75f, (c.q % 2 == 0 ? -c.r : 0.5f - c.r) * 0.866f), c.g.transform.position));
    }

    /// <summary>No script threw (the stand-in logs a script's exception and goes on).</summary>
    public static void Clean() {
        Assert.DoesNotContain(Host.Log, line => line.StartsWith("Exception"));
    }
}
