using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a new board with QuarkManager.qm.MakeQuark and returns its tiles. Colour indices follow
/// MakeQuark's weight buckets, so QuarkManager.quarkTypes must be ordered 0 blue, 1 green, 2 red,
/// 3 electron. Layouts are written [q, r]: one row per column, r from the top.
/// </summary>
public static class QuarkInitializer {

    private const int B = 0;
    private const int G = 1;
    private const int R = 2;
    private const int E = 3;

    /// <summary>
    /// Level one: red, green, blue down column 2 (rows 3 to 5) is the first match, as
    /// LevelOneRefill expects; column 0 holds a second one for after.
    /// </summary>
    private static readonly int[,] tutorialLayout = {
        { B, E, B, R, G, B },
        { E, B, E, B, E, B },
        { B, E, B, R, G, B },
        { E, B, E, B, E, B },
        { B, E, B, E, B, E },
        { E, B, E, B, E, B },
    };

    /// <summary>
    /// Level two: (1,3), (2,3), (3,3) are red, green, blue; the rest is fixed, with electrons.
    /// </summary>
    private static readonly int[,] tutorial2Layout = {
        { G, E, R, B, G, E },
        { B, R, E, R, G, B },
        { R, G, B, G, E, R },
        { E, B, G, B, R, G },
        { G, E, R, B, E, B },
        { B, R, G, E, R, G },
    };

    public static List<GameObject> InitializePseudoRandom(int height, int width) {
        List<GameObject> quarks = new List<GameObject>();
        for (int q = 0; q < width; q++) {
            for (int r = 0; r < height; r++) {
                quarks.Add(QuarkManager.qm.MakeQuark(q, r));
            }
        }
        return quarks;
    }

    public static List<GameObject> InitializeTutorial() {
        return FromLayout(tutorialLayout);
    }

    /// <summary>
    /// Only the three tiles of the first match and the electrons (which match nothing) can be
    /// touched; TutorialLevel2 turns the other colliders on later.
    /// </summary>
    public static List<GameObject> InitializeTutorial2() {
        List<GameObject> quarks = FromLayout(tutorial2Layout);
        foreach (GameObject g in quarks) {
            Quark quark = g.GetComponent<Quark>();
            if (!(quark.r == 3 && quark.q >= 1 && quark.q <= 3) && quark.colorName != eColor.electron) {
                g.GetComponent<Collider2D>().enabled = false;
            }
        }
        return quarks;
    }

    /// <summary>
    /// Flavour index 0 is up and 1 down (the level's flavours); spin index 0 is +0.5 and 1 is -0.5
    /// (QuarkManager.spins). (2,3), (3,3), (4,3) make a Delta+ (up, up, down, spins aligned, 1232);
    /// (0,2), (0,3), (0,4) make a proton (up, up, down, spins mixed, 938). Only the Delta+ tiles can
    /// be touched at first; TutorialLevelSpin opens the rest.
    /// </summary>
    public static List<GameObject> InitializeTutorialSpin() {
        List<GameObject> quarks = new List<GameObject>();
        for (int q = 0; q < 6; q++) {
            for (int r = 0; r < 6; r++) {
                GameObject g;
                if (r == 3 && q == 2) {
                    g = QuarkManager.qm.MakeQuark(q, r, R, 0, 0);
                } else if (r == 3 && q == 3) {
                    g = QuarkManager.qm.MakeQuark(q, r, G, 0, 0);
                } else if (r == 3 && q == 4) {
                    g = QuarkManager.qm.MakeQuark(q, r, B, 1, 0);
                } else if (q == 0 && r == 2) {
                    g = QuarkManager.qm.MakeQuark(q, r, R, 0, 0);
                } else if (q == 0 && r == 3) {
                    g = QuarkManager.qm.MakeQuark(q, r, G, 0, 1);
                } else if (q == 0 && r == 4) {
                    g = QuarkManager.qm.MakeQuark(q, r, B, 1, 0);
                } else {
                    g = QuarkManager.qm.MakeQuark(q, r);
                }

                if (!(r == 3 && q >= 2 && q <= 4)) {
                    g.GetComponent<Collider2D>().enabled = false;
                }
                quarks.Add(g);
            }
        }
        return quarks;
    }

    private static List<GameObject> FromLayout(int[,] layout) {
        List<GameObject> quarks = new List<GameObject>();
        for (int q = 0; q < layout.GetLength(0); q++) {
            for (int r = 0; r < layout.GetLength(1); r++) {
                quarks.Add(QuarkManager.qm.MakeQuark(q, r, layout[q, r]));
            }
        }
        return quarks;
    }
}
