/*
 * Plays level scenes end to end: each test starts from Fresh.Load, then drives the game with play
 * commands (Do, Tap, drags and raw mouse events) and reads the board, HUD, sounds and saved
 * progress back through PlayKit helpers and the game's singletons. A second scene within one test
 * is opened with Game.Load, which skips Fresh's resets, so progress saved earlier in that test,
 * such as the next unlocked level, is still there. Game.Step advances one frame and Game.Settle
 * runs until things stop, so checks placed between steps see the game mid-animation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static PlayKit;
using Object = UnityEngine.Object;

/// <summary>
/// End to end: level scenes as play/ builds them, played with play's commands.
/// </summary>
public class LevelPlayTests {
    /// <summary>
    /// Evaluated on each use, so it follows whatever GameManager.gm holds after a reload.
    /// </summary>
    static GameManager Gm => GameManager.gm;

    /// <summary>
    /// Takes the first letter of each tile's colour name, in the order given, so blue, blue, red
    /// gives "bbr"; callers sort the tiles first when the order matters.
    /// </summary>
    static string Colours(IEnumerable<Quark> tiles) => string.Concat(tiles.Select(t => t.colorName.ToString()[0]));

    /// <summary>
    /// Names of the clips the QuarkManager's AudioSource has recorded as played, space separated,
    /// for example "match click match click".
    /// </summary>
    static string Sounds() => string.Join(" ", QuarkManager.qm.GetComponent<AudioSource>().played.Select(c => c.name));

    /// <summary>
    /// Tutorials limit input by turning tile colliders off, so an enabled Collider2D is what makes
    /// a tile touchable here.
    /// </summary>
    static bool Touchable(Quark t) => t.GetComponent<Collider2D>().enabled;

    /// <summary>The tutorial pauses play and shows each line in turn, one tap apart.</summary>
    static void Says(Text text, params string[] lines) {
        // The first line is checked without a tap because the tutorial is already showing it; each
        // later line needs one Tap first, and play must stay paused for every line.
        for (int i = 0; i < lines.Length; i++) {
            if (i > 0) {
                Tap();
            }
            Assert.True(PauseMenu.GameIsPaused);
            Assert.Equal(lines[i], text.text);
        }
    }

    /// <summary>The next tap ends the tutorial: it is gone, play runs and every tile can be touched.</summary>
    static void Ends(Object tutorial) {
        Tap();
        // Unity's overloaded equality makes a destroyed object compare equal to null, which is how
        // removal is detected.
        Assert.True(tutorial == null);
        Assert.False(PauseMenu.GameIsPaused);
        Assert.All(Tiles(), t => Assert.True(Touchable(t)));
    }

    [Fact]
    public void ALevelStartsWithItsBoardStarsAndHudFittedToTheSafeArea() {
        // Seed 1 fixes the board, so the flavour and colour checks below always see the same
        // layout.
        Fresh.Load("0004", 1);
        Assert.Equal("0004", QuarkManager.qm.levelData.level);
        FullBoard();
        // Electrons must have no flavour sprite, since both sides are then empty; every other
        // tile's flavour sprite is named after its flavor, with spin 0 and two children.
        Assert.All(Tiles(), t => Assert.Equal(t.colorName == eColor.electron ? "" : t.flavor + " 0 2",
            t.flavorSprite == null ? "" : t.flavorSprite.GetComponent<SpriteRenderer>().sprite.name + " " + t.spin + " " + t.transform.childCount));
        // The first two thresholds are 60% and 80% of the three-star score: 15443.4 and 20591.2.
        Assert.Equal(new[] { 25739 * 0.6f, 25739 * 0.8f, 25739 }, new[] { StarManager.sm.starScore1, StarManager.sm.starScore2, StarManager.sm.starScore3 });
        string[] hud = { "Level Number", "Moves", "Score", "Objective 1", "Objective 2", "Objective 3", "Superscript 1", "Superscript 2", "Goal 1", "Goal 2", "Goal 3" };
        // HUD texts are looked up by object name and compared in the order of the hud array.
        Assert.Equal(new[] { "Level 4", "26", "0", "p", "n", "Δ", "+", "0", "5", "3", "1" }, hud.Select(n => Get<Text>(n).text));
        // Reloads the level with the given seed and reads the colours ordered by q*6 + r, so two
        // boards can be compared as strings.
        string Board(int seed) {
            Game.Load("0004", seed);
            return Colours(Tiles().OrderBy(t => t.q * 6 + t.r));
        }
        // The same seed must give the same board, and a different seed a different one.
        Assert.Equal(Board(1), Board(1));
        Assert.NotEqual(Board(1), Board(2));

        // A 1080x1920 screen with a 1760-high safe area: the HUD panel scales by 1760/1920, about
        // 0.9167, and a rect width near 1178.2 then spans the full 1080 pixels.
        Host.SetScreen(1080, 1920, new Rect(0, 0, 1080, 1760));
        Game.Load("0022", 1);
        // On this spin level, child 1 carries the flavour sprite and child 2 the spin sprite,
        // named "spin up" when spin is positive and "spin down" otherwise.
        Assert.All(Tiles().Where(t => t.colorName != eColor.electron), t => Assert.Equal(t.flavor + (t.spin > 0 ? " spin up" : " spin down"),
            t.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite.name + " " + t.transform.GetChild(2).GetComponent<SpriteRenderer>().sprite.name));
        RectTransform safe = (RectTransform)Get<Text>("Score").transform.parent;
        Assert.Same(safe, Get<Text>("Level Number").transform.parent);
        Assert.Equal(1760f / 1920, safe.localScale.x, 4);
        Assert.Equal(1080f, safe.rect.width * safe.localScale.x, 1);
        Clean();
    }

    [Fact]
    public void ABaryonScoresCountsDownAndIsRefilledAndBadSelectionsDoNothing() {
        Fresh.Load("0012", 1);
        var before = Cells();
        // Red, red, green; blue, red and a green that is not a neighbour; two tiles.
        foreach (string refused in new[] { "select 0 1 0 2 1 2", "select 0 0 0 1 0 3", "select 0 0 0 1" }) {
            Do(refused);
            Assert.Equal(before, Cells());
        }
        Assert.Equal((0, 50), (Gm.score, Gm.moves));
        // Objective icon positions are read before any match, because matched tiles travel to
        // them.
        Vector3[] targets = AnimatorController.ac.objectiveLocations.Select(o => o.transform.position).ToArray();

        // Up, strange, up (no spins): a Sigma+, the first objective.
        GameObject[] sigma = { Game.Tile(0, 0), Game.Tile(0, 1), Game.Tile(1, 2) };
        Do("select 0 0 0 1 1 2");
        // The match costs one move (50 to 49), adds 1189, and lowers a goal so that the list reads
        // 7 8 5.
        Assert.Equal((1189, 49, "7", "7 8 5"), (Gm.score, Gm.moves, Get<Text>("Goal 1").text, string.Join(" ", ObjectiveManager.om.objectiveGoals)));
        Assert.All(sigma, g => Assert.True(g == null));
        Assert.All(sigma, g => Near(targets[1], g.transform.position));
        FullBoard();

        // Three ups: no objective of this level, 3000 to the score.
        GameObject[] plain = { Game.Tile(5, 0), Game.Tile(4, 0), Game.Tile(4, 1) };
        // Three ups are no objective here, so the score rises by exactly 3000 (1189 to 4189), the
        // goals stay 7 8 5 and the tiles go to the first target.
        Do("select 5 0 4 0 4 1");
        Assert.Equal((4189, 48, "7 8 5"), (Gm.score, Gm.moves, string.Join(" ", ObjectiveManager.om.objectiveGoals)));
        Assert.All(plain, g => Near(targets[0], g.transform.position));
        FullBoard();
        // Each accepted match plays "match" followed by "click".
        Assert.Equal("match click match click", Sounds());
    }

    [Fact]
    public void ThreeAlikeFlavoursWithMixedSpinsAreRefusedWithTheMeepSound() {
        Fresh.Load("0022", 1);
        Quark[] triple = { Q(2, 2), Q(2, 1), Q(1, 1) };
        Assert.All(triple, t => Assert.Equal(eFlavor.up, t.flavor));
        // Spins of plus or minus one half summing to 0.5 mean two tiles spin up and one spins
        // down.
        Assert.Equal(0.5f, triple.Sum(t => t.spin));
        var before = Cells();
        Do("select 2 2 2 1 1 1");
        // The refusal plays only "meepMerp" and leaves moves at 30 and score at 0.
        Assert.Equal(("meepMerp", 30, 0), (Sounds(), Gm.moves, Gm.score));
        Assert.Equal(before, Cells());
    }

    [Fact]
    public void AntiQuarksDimTheBoardClearARowWithALabelOrGoBack() {
        Fresh.Load("0007", 8);
        Gm.score = 3001; // past 3000, as after a few baryons
        // With seed 8 and the score past 3000, these two matches produce the two anti-quarks
        // checked below.
        Do("select 1 1 0 1 1 2", "select 2 4 1 5 0 5");
        List<AntiQuark> tray = GameObject.FindGameObjectsWithTag("AntiHex").Select(g => g.GetComponentInChildren<AntiQuark>()).OrderBy(a => a.antiIndex).ToList();
        Assert.Equal(2, QuarkManager.qm.antiCount);
        Assert.Equal(new[] { (0, eColor.antigreen), (1, eColor.antiblue) }, tray.Select(a => (a.antiIndex, a.colorName)));
        Transform green = tray[0].transform.parent, blue = tray[1].transform.parent;
        // The first tray slot; the second slot sits 0.845 to its left, where the blue anti-quark
        // starts.
        Vector2 slot0 = new Vector2(4.1f, 1.85f);
        Near(slot0 - new Vector2(0.845f, 0), blue.position);

        var before = Cells();
        // A mismatched drop sends the green anti-quark back to its slot and leaves the board
        // untouched.
        Do("drag 0 0 1"); // (0, 1) is blue
        Near(slot0, green.position);
        Assert.Equal(before, Cells());

        // Onto the green down quark at (2, 1), watching the board on the way.
        Vector2 from = Game.ScreenPoint(green.gameObject), to = Game.ScreenPoint(Game.Tile(2, 1));
        // The drag is fed as raw mouse events with frame steps between them, so the board can be
        // checked while the anti-quark is held.
        Host.MouseDown(from);
        Game.Step();
        Host.MouseMove(Vector2.Lerp(from, to, 0.2f));
        Game.Step();
        Game.Step();
        // While the green anti-quark is held, child 0 is on for every tile that is not green and
        // off for the green ones.
        Assert.All(Tiles(), t => Assert.Equal(t.colorName != eColor.green, t.transform.GetChild(0).gameObject.activeSelf));
        Host.MouseMove(to);
        Game.Step();
        // Over the target, highlight is set on every tile outside row 1, the row about to be
        // cleared.
        Assert.All(Tiles(), t => Assert.Equal(t.r != 1, t.highlight));
        List<GameObject> row = Tiles().Where(t => t.r == 1).Select(t => t.gameObject).ToList();
        Host.MouseUp();
        Game.Step();
        FloatingText label = Object.FindObjectOfType<FloatingText>();
        RectTransform rise = label.displayText.GetComponent<RectTransform>();
        // The label's main text and its child text together read "π0".
        Assert.Equal("π0", label.displayText.text + rise.GetChild(0).GetComponent<Text>().text);
        float y = rise.anchoredPosition.y;
        Game.Step();
        // The label rises on each frame step.
        Assert.True(rise.anchoredPosition.y > y);
        Game.Settle();

        // All six tiles of row 1 go, with the used anti-quark and the label.
        Assert.Equal(6, row.Count);
        Assert.All(row.Append(green.gameObject).Append(label.gameObject), g => Assert.True(g == null));
        FullBoard();
        Assert.All(Tiles(), t => Assert.False(t.highlight));
        // The remaining blue anti-quark is re-indexed from 1 to 0 and moves to the first slot,
        // leaving a count of 1.
        Assert.Equal((1, 0), (QuarkManager.qm.antiCount, tray[1].antiIndex));
        Near(slot0, blue.position);
        Assert.Contains("makeMeson", Sounds());
        Clean();
    }

    [Fact]
    public void ModeButtonsChangeColourAndSwapTradesTwoNeighbours() {
        Fresh.Load("0004", 1);
        ModeSelector ms = ModeSelector.ms;
        // The active mode's button is white and the other is grey, at 113/255 for each channel.
        Color white = new Color(1, 1, 1), grey = new Color(113 / 255.0f, 113 / 255.0f, 113 / 255.0f);
        Do("button Swap");
        Assert.Equal(("Swap", white, grey), (ms.mode, ms.swapButton.color, ms.selectButton.color));
        var before = Cells();
        // Tiles that are not neighbours are not swapped.
        Do("swap 0 0 0 2");
        Assert.Equal(before, Cells());
        Quark a = Q(0, 0), b = Q(0, 1);
        Do("swap 0 0 0 1");
        // The two tiles trade their q and r.
        Assert.Equal((0, 1, 0, 0), (a.q, a.r, b.q, b.r));
        FullBoard();
        // A swap plays "swap" and leaves moves at the level's starting 26.
        Assert.Equal(("swap", 26), (Sounds(), Gm.moves));
        Do("button Select");
        Assert.Equal(("Select", white, grey), (ms.mode, ms.selectButton.color, ms.swapButton.color));
    }

    [Fact]
    public void MetGoalsWinWithStarsAndRunningOutOfMovesLoses() {
        (bool, bool) Shown() => (Panel("Win Panel").activeSelf, Panel("Lose Panel").activeSelf);
        // 0001's goals are all -1: met from the start, so its first baryon wins with 199 moves left.
        Fresh.Load("0001");
        Do("select 2 3 2 4 2 5");
        // With every goal already met, the first baryon wins at once, from 200 moves down to 199.
        Assert.Equal(((true, false), 199), (Shown(), Gm.moves));
        Assert.True(Saver.IsLevelUnlocked("0002"));

        Game.Load("0004", 1);
        // One move left, so this match ends the level with its goals unmet: it is lost, no stars
        // are saved and the next level stays 2 from the win above.
        Gm.moves = 1;
        Do("select 0 0 0 1 1 2");
        Assert.Equal(((false, true), 2, 0), (Shown(), Saver.GetNextLevel(), Saver.GetStarsForLevel("0004")));

        Game.Load("0004", 1);
        ObjectiveManager.om.objectiveGoals = new List<int> { 1, 0, -1 }; // one proton to go
        Gm.score = 20000; // 20938 after it: two stars (20591.2), not three (25739)
        Do("select 0 0 0 1 1 2");
        // A win at 20938 saves two stars and moves the next level from 2 to 5.
        Assert.Equal(((true, false), 5, 2), (Shown(), Saver.GetNextLevel(), Saver.GetStarsForLevel("0004")));
        Assert.True(Saver.IsLevelUnlocked("0005"));
    }

    [Fact]
    public void TutorialsThatWaitForPlay() {
        // 0001: the first match refills column 2 blue, blue, red, untouchable; the next one column 0 blue, blue, green.
        Fresh.Load("0001");
        Do("select 2 3 2 4 2 5");
        // Three tiles are kept untouchable after the first match, and the match scores 3000.
        Assert.Equal(("bbr", 3000, 3), (Colours(new[] { Q(2, 0), Q(2, 1), Q(2, 2) }), Gm.score, Tiles().Count(t => !Touchable(t))));
        Do("select 0 3 0 4 0 5");
        Assert.Equal(("bbg", 3), (Colours(new[] { Q(0, 0), Q(0, 1), Q(0, 2) }), Tiles().Count(t => !Touchable(t))));

        // 0002: the welcome, then the red, green and blue of row 3 for exactly 3000, then the moves.
        Fresh.Load("0002");
        TutorialLevel2 t2 = Object.FindObjectOfType<TutorialLevel2>();
        // The move counter stays hidden until the first match.
        Assert.False(t2.turnCounter.activeSelf);
        Says(t2.tutorialText, t2.welcomeDialog);
        // Tapping past the welcome resumes play while the match prompt stays on screen.
        Tap();
        Assert.Equal((false, t2.matchDialog), (PauseMenu.GameIsPaused, t2.tutorialText.text));
        Do("select 1 3 2 3 3 3");
        Assert.Equal((3000, true), (Gm.score, t2.turnCounter.activeSelf));
        Says(t2.tutorialText, t2.instructionDialog);
        Ends(t2);

        // 0006: a proton (938) brings the forced anti-quark and the talk; using the anti-quark brings the last lines.
        Fresh.Load("0006", 1);
        TutorialLevelAnti ta = Object.FindObjectOfType<TutorialLevelAnti>();
        Assert.False(PauseMenu.GameIsPaused);
        Do("select 0 0 0 1 1 2");
        // A proton scores 938 and brings exactly one anti-quark.
        Assert.Equal((938, 1), (Gm.score, QuarkManager.qm.antiCount));
        Says(ta.tutorialText, new[] { "An anti-quark appeared!" }.Concat(ta.welcomeDialog).Concat(ta.instructionDialog).ToArray());
        Tap();
        Assert.False(PauseMenu.GameIsPaused);
        // Picks a tile of the colour this anti-quark matches, so the drag is accepted.
        Quark target = Tiles().First(t => t.colorName == Object.FindObjectOfType<AntiQuark>().matchingColor);
        Do("drag 0 " + target.q + " " + target.r);
        Assert.Equal(0, QuarkManager.qm.antiCount);
        Says(ta.tutorialText, ta.matchDialog);
        Ends(ta);

        // 0021: only the Delta+ can be touched; 1232 opens the proton's column, 2170 brings the last lines.
        Fresh.Load("0021", 1);
        TutorialLevelSpin ts = Object.FindObjectOfType<TutorialLevelSpin>();
        // Only the Delta+ tiles can be touched at first, three in all.
        Assert.Equal(3, Tiles().Count(Touchable));
        Says(ts.tutorialText, ts.welcomeDialog);
        Tap();
        Assert.Equal((false, ts.instructionDialog[0]), (PauseMenu.GameIsPaused, ts.tutorialText.text));
        Do("select 2 3 3 3 4 3");
        // The Delta+ scores 1232; the next match adds a proton's 938, for 2170.
        Assert.Equal(1232, Gm.score);
        Says(ts.tutorialText, ts.instructionDialog[1]);
        Tap();
        Assert.Equal((false, ts.instructionDialog[2]), (PauseMenu.GameIsPaused, ts.tutorialText.text));
        // After the second line, the proton's tiles in column 0 become touchable.
        Assert.All(new[] { Q(0, 2), Q(0, 3), Q(0, 4) }, t => Assert.True(Touchable(t)));
        Do("select 0 2 0 3 0 4");
        Assert.Equal(2170, Gm.score);
        Says(ts.tutorialText, ts.matchDialog);
        Ends(ts);
    }

    [Fact]
    public void TutorialsThatOnlyTalk() {
        // 0003: after its lines it waits until an info panel is opened and the screen touched.
        Fresh.Load("0003", 1);
        TutorialLevel3 t3 = Object.FindObjectOfType<TutorialLevel3>();
        Says(t3.tutorialText, t3.welcomeDialog.Concat(t3.instructionDialog).ToArray());
        // Child 2 of the tutorial is shown once its lines are done.
        Assert.True(t3.transform.GetChild(2).gameObject.activeSelf);
        Tap();
        // The tap alone does not end this tutorial; it waits for an info panel to open.
        Assert.True(t3 != null);
        Do("button Info 1");
        GameObject info = Panel("Info Panel 1");
        Assert.True(info.GetComponent<ShowInfo>().showing);
        // The opened info panel slides to the centre.
        Near(Vector2.zero, info.GetComponent<RectTransform>().anchoredPosition);
        Tap();
        Says(t3.tutorialText, t3.matchDialog);
        Ends(t3);

        Fresh.Load("0011", 1);
        TutorialLevelStrange strange = Object.FindObjectOfType<TutorialLevelStrange>();
        Says(strange.tutorialText, strange.strangeDialog);
        Ends(strange);

        Fresh.Load("0015", 1);
        TutorialLevelCharm charm = Object.FindObjectOfType<TutorialLevelCharm>();
        Says(charm.tutorialText, charm.charmDialog);
        Ends(charm);

        // No level carries the bottom tutorial; its registered prefab runs the same way in any level.
        Fresh.Load("0004", 1);
        // The prefab is loaded from Resources and instantiated by hand, and Settle lets it start
        // before its lines are checked.
        TutorialLevelBottom bottom = Object.Instantiate(Resources.Load<GameObject>("TutorialLevelBottom")).GetComponent<TutorialLevelBottom>();
        Game.Settle();
        Says(bottom.tutorialText, bottom.bottomDialog);
        Ends(bottom);
    }

    [Fact]
    public void FlavourSpritesTakeTheirTileOrAntiColourAndFollowChanges() {
        // Expected tints by colour, for tiles and anti-quarks alike.
        Dictionary<eColor, Color> tint = new Dictionary<eColor, Color> {
            { eColor.red, new Color(1, 0.57254905f, 0.57254905f, 1) }, { eColor.green, new Color(0.60784316f, 1, 0.6156863f, 1) },
            { eColor.blue, new Color(0.37254903f, 0.77254903f, 1, 1) }, { eColor.antired, new Color(0.45882353f, 0.9411765f, 0.8666667f, 1) },
            { eColor.antigreen, new Color(0.9764706f, 0.69803923f, 255, 1) }, { eColor.antiblue, new Color(255, 255, 0) },
        };
        Fresh.Load("0006", 1);
        List<Quark> flavoured = Tiles().Where(t => t.flavorSprite != null).ToList();
        Assert.NotEmpty(flavoured);
        Assert.All(flavoured, t => Assert.Equal(tint[t.colorName], t.flavorSprite.GetComponent<SpriteRenderer>().color));
        Do("select 0 0 0 1 1 2"); // a proton brings the tutorial's anti-quark
        AntiQuark anti = Object.FindObjectOfType<AntiQuark>();
        // An anti-quark's flavour sprite is child 1 of its parent and takes the anti colour's
        // tint.
        Assert.Equal(tint[anti.colorName], anti.transform.parent.GetChild(1).GetComponent<SpriteRenderer>().color);
        Quark tile = Q(3, 0);
        Assert.Equal(eColor.red, tile.colorName);
        // Changing a tile's colour and stepping one frame must retint its flavour sprite.
        tile.colorName = eColor.blue;
        Game.Step();
        Assert.Equal(tint[eColor.blue], tile.flavorSprite.GetComponent<SpriteRenderer>().color);
        Clean();
    }
}
