/*
 * Checks the rules of play progress: which objective slot a quark triple fills, how goals count
 * down and add mass to the score, what the saver keeps, how star thresholds are derived, when a
 * level is won and where the menu returns, the level preview's stars, and the anti-quark tray
 * under a narrowed safe area. Each test loads a scene through Fresh.Load, drives the managers
 * through their static instances, and asserts on their fields and texts. Most end with
 * PlayKit.Clean, so any logged script exception fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressRuleTests {
    /// <summary>
    /// Presets objectiveIndex to 9 so that a returned 0 shows CheckObjectives wrote "no slot"
    /// rather than leaving the field alone. The result is the 1-based slot the triple meets. Spins
    /// default to 0 for levels whose objectives ignore spin.
    /// </summary>
    static int Objective(eFlavor a, eFlavor b, eFlavor c, float sa = 0, float sb = 0, float sc = 0) {
        QuarkManager.qm.objectiveIndex = 9;
        ObjectiveManager.om.CheckObjectives(RuleKit.Make(a, sa), RuleKit.Make(b, sb), RuleKit.Make(c, sc));
        return QuarkManager.qm.objectiveIndex;
    }

    [Fact]
    public void CheckObjectivesNamesTheFirstSlotTheTripleMeets() {
        const eFlavor u = eFlavor.up, d = eFlavor.down, s = eFlavor.strange, c = eFlavor.charm;
        // 0004: Protons, Neutrons, Deltas; no spin, so only three alike flavours are aligned.
        Fresh.Load("0004", 1);
        // Slots count from 1: two ups and a down fill Protons, and two downs and an up fill
        // Neutrons.
        Assert.Equal(1, Objective(u, d, u));
        Assert.Equal(2, Objective(d, u, d));
        Assert.Equal(3, Objective(u, u, u));
        Assert.Equal(3, Objective(d, d, d));
        // A strange quark fits none of this level's slots, so the result is 0.
        Assert.Equal(0, Objective(u, u, s));
        // 0022: Neutrons, DeltaNaught, DeltaPlusPlus; spins decide.
        Fresh.Load("0022", 1);
        // The same u, d, d flavours land in different slots by spin: one spin against the other
        // two gives Neutrons, and all three aligned gives DeltaNaught.
        Assert.Equal(1, Objective(u, d, d, 0.5f, 0.5f, -0.5f));
        Assert.Equal(2, Objective(u, d, d, -0.5f, -0.5f, -0.5f));
        Assert.Equal(3, Objective(u, u, u, 0.5f, 0.5f, 0.5f));
        // Three ups with one spin against the others, or aligned spins on u, u, d, fit no slot of
        // this level.
        Assert.Equal(0, Objective(u, u, u, 0.5f, -0.5f, 0.5f));
        Assert.Equal(0, Objective(u, u, d, 0.5f, 0.5f, 0.5f));
        // 0032: DoublyCharmedOmegaPlus, DoublyCharmedOmegaStarPlus, OmegaMinus.
        Fresh.Load("0032", 1);
        // Two charms and a strange are also split by spin: mixed spins give slot 1, and aligned
        // spins give slot 2.
        Assert.Equal(1, Objective(c, s, c, 0.5f, -0.5f, 0.5f));
        Assert.Equal(2, Objective(c, c, s, 0.5f, 0.5f, 0.5f));
        Assert.Equal(3, Objective(s, s, s, -0.5f, -0.5f, -0.5f));
        // Flavours off: never an objective.
        Fresh.Load("0001", 1);
        Assert.Equal(0, Objective(u, u, d));
        // Two slots that fit one triple: the first wins.
        Fresh.Load("0004", 1);
        // Replaces the shared asset's list so that Deltas (slot 2) and DeltaMinus (slot 3) both
        // take three downs; Game.Load then rebuilds the level from the edited asset.
        RuleKit.Asset("0004").objectives = new List<Objectives> { Objectives.Protons, Objectives.Deltas, Objectives.DeltaMinus };
        Game.Load("0004", 1);
        // The result is slot 2, not 3: the search stops at the first slot that fits.
        Assert.Equal(2, Objective(d, d, d));
        PlayKit.Clean();
    }

    [Fact]
    public void GoalsCountDownToZeroAndScoreTheirMass() {
        Fresh.Load("0004", 1);
        ObjectiveManager om = ObjectiveManager.om;
        // 0004's goals start at 5, 3, 1. Meeting index 2 takes its 1 to 0 and scores the Deltas'
        // 1232.
        om.UpdateObjectivesAndScore(2);
        Assert.Equal(new List<int> { 5, 3, 0 }, om.objectiveGoals);
        Assert.Equal("0", om.goalTexts[2].text);
        // A second hit on a met goal leaves it at 0 rather than going negative.
        om.UpdateObjectivesAndScore(2);
        Assert.Equal(0, om.objectiveGoals[2]);
        // Index 0 counts Protons down from 5 to 4.
        om.UpdateObjectivesAndScore(0);
        Assert.Equal(new List<int> { 4, 3, 0 }, om.objectiveGoals);
        Assert.Equal("4", om.goalTexts[0].text);
        // Index -1 changes no goal. The total is 1232 twice, one Proton's 938, and 3000 from this
        // call, so a goal that is already met still scores its mass.
        om.UpdateObjectivesAndScore(-1);
        Assert.Equal(2 * 1232 + 938 + 3000, GameManager.gm.score);
        Assert.Equal((2 * 1232 + 938 + 3000).ToString(), GameManager.gm.scoreText.text);
        // The shared asset keeps its goals.
        Assert.Equal(new List<int> { 5, 3, 1 }, RuleKit.Asset("0004").objectiveGoals);

        // 0021's third goal (-1) is not counted: it stays -1 and shows no number.
        Fresh.Load("0021", 1);
        // Slot 3 of 0021 holds -1, which is not counted: the call leaves it at -1 with blank text,
        // yet still adds 1232 to the score.
        ObjectiveManager.om.UpdateObjectivesAndScore(2);
        Assert.Equal(-1, ObjectiveManager.om.objectiveGoals[2]);
        Assert.Equal("", ObjectiveManager.om.goalTexts[2].text);
        Assert.Equal(1232, GameManager.gm.score);

        // Each row pairs an objective with its base symbol, its superscript (the charge, with a
        // leading * on starred names) and its subscript, which has one c per charm in the name.
        var symbols = new[] {
            (Objectives.Protons, "p", "+", ""), (Objectives.DeltaPlusPlus, "Δ", "++", ""), (Objectives.SigmaStarMinus, "Σ", "*-", ""),
            (Objectives.XiNaught, "Ξ", "0", ""), (Objectives.CharmedSigmaNaught, "Σ", "0", "c"),
            (Objectives.DoublyCharmedXiStarPlus, "Ξ", "*+", "cc"), (Objectives.TripleCharmedOmega, "Ω", "++", "ccc"),
        };
        foreach ((Objectives o, string symbol, string sup, string sub) in symbols) {
            Assert.Equal(symbol, ObjectiveManager.om.SetObjectiveSymbol(o));
            Assert.Equal(sup, ObjectiveManager.om.SetObjectiveSuperscript(o));
            Assert.Equal(sub, ObjectiveManager.om.SetObjectiveSubscript(o));
        }
        PlayKit.Clean();
    }

    [Fact]
    public void SaverDefaultsKeepsTheBestStarsAndUnlocksUpToTheNextLevel() {
        // Host.Reset clears what the saver stores, so these are its defaults: full volumes, no
        // stars, level 1 next and only 0001 unlocked.
        Host.Reset();
        Assert.Equal(100, Saver.GetMusicVolume());
        Assert.Equal(100, Saver.GetSfxVolume());
        Assert.Equal(0, Saver.GetStarsForLevel("0004"));
        Assert.Equal(1, Saver.GetNextLevel());
        Assert.True(Saver.IsLevelUnlocked("0001"));
        Assert.False(Saver.IsLevelUnlocked("0002"));

        Saver.SetMusicVolume(40);
        Saver.SetSfxVolume(0);
        Assert.Equal(40, Saver.GetMusicVolume());
        Assert.Equal(0, Saver.GetSfxVolume());
        // Stars keep the best so far: setting 2 then 1 leaves 2, while setting 3 raises it.
        Saver.SetStarsForLevel("0004", 2);
        Saver.SetStarsForLevel("0004", 1);
        Assert.Equal(2, Saver.GetStarsForLevel("0004"));
        Saver.SetStarsForLevel("0004", 3);
        Assert.Equal(3, Saver.GetStarsForLevel("0004"));
        Assert.Equal(0, Saver.GetStarsForLevel("0005"));
        // The next level only rises: setting 5 then 3 leaves 5. Levels up to it unlock, so 0005
        // opens and 0006 stays shut.
        Saver.SetNextLevel(5);
        Saver.SetNextLevel(3);
        Assert.Equal(5, Saver.GetNextLevel());
        Assert.True(Saver.IsLevelUnlocked("0005"));
        Assert.False(Saver.IsLevelUnlocked("0006"));
    }

    [Fact]
    public void StarThresholdsComeFromTheLevelFormula() {
        // 0004: (26 moves - 9 goals) * 1000 + 5 * 938 + 3 * 939 + 1 * 1232.
        Fresh.Load("0004", 1);
        // starScore3 is the formula's total, 17000 + 4690 + 2817 + 1232 = 25739. One and two stars
        // need 60% and 80% of it, which are 15443.4 and 20591.2.
        StarManager sm = StarManager.sm;
        Assert.Equal(25739f, sm.starScore3);
        Assert.Equal(25739f * 0.6f, sm.starScore1, 2);
        Assert.Equal(25739f * 0.8f, sm.starScore2, 2);
        // A score earns a star when it is at least the threshold: 20592 clears 20591.2 but 20591
        // does not.
        Assert.Equal(3, sm.GetStars(25739));
        Assert.Equal(2, sm.GetStars(25738));
        Assert.Equal(2, sm.GetStars(20592));
        Assert.Equal(1, sm.GetStars(20591));
        Assert.Equal(1, sm.GetStars(15444));
        Assert.Equal(0, sm.GetStars(15443));
        Assert.Equal(0, sm.GetStars(0));
        // 0032: (30 - 9) * 1000 + 4 * 3738 + 3 * 3822 + 2 * 1672.
        Fresh.Load("0032", 1);
        // The sum is 21000 + 14952 + 11466 + 3344 = 50762.
        Assert.Equal(50762f, StarManager.sm.starScore3);
        // Tutorial level one skips the formula: the thresholds stay at StarManager's 0.
        Fresh.Load("0001", 1);
        Assert.Equal(0f, StarManager.sm.starScore3);
        Assert.Equal(0f, StarManager.sm.starScore1);
        PlayKit.Clean();
    }

    [Fact]
    public void CheckWinLoseTakesAMinusOneGoalAsMetAndLoadMenuNamesAnUnwonLastLevel() {
        // 0021: goals 4, 4, -1; the -1 slot is met from the start.
        Fresh.Load("0021", 1);
        GameManager gm = GameManager.gm;
        // With only slot 1 met, the level is not won, because slot 2 still needs 4.
        ObjectiveManager.om.objectiveGoals[0] = 0;
        gm.CheckWinLose();
        Assert.False(gm.winPanel.activeSelf);
        ObjectiveManager.om.objectiveGoals[1] = 0;
        // The score is set just over starScore2; the +1 covers the fraction dropped by the int
        // cast, so the win records exactly 2 stars.
        gm.score = (int)StarManager.sm.starScore2 + 1;
        gm.CheckWinLose();
        Assert.True(gm.winPanel.activeSelf);
        Assert.False(gm.losePanel.activeSelf);
        Assert.Equal(2, Saver.GetStarsForLevel("0021"));
        // Winning level 21 raises the next level to 22.
        Assert.Equal(22, Saver.GetNextLevel());
        gm.LoadMenu();
        Assert.Equal("0021", MainMenuManager.fromLevel);

        // 0032, the last level, not won: back to its own key, not the credits.
        Fresh.Load("0032", 1);
        // LoadMenu without a win still hands back the level's own key.
        GameManager.gm.LoadMenu();
        Assert.Equal("0032", MainMenuManager.fromLevel);
        PlayKit.Clean();
    }

    static ScrollRect Scroll() => Object.FindObjectOfType<MainMenuManager>().levelScroll;

    [Fact]
    public void BackFromLevel17OnTheMenuOpensThePreviewWithoutScrolling() {
        Fresh.Load("Main Menu", 1);
        // Next level 33 unlocks every level through 0032. The menu is then loaded again so that
        // its start reads this value and fromLevel.
        Saver.SetNextLevel(33);
        MainMenuManager.fromLevel = "0017";
        Game.Load("Main Menu");
        // Only panels directly under a Canvas count as screens, and the level select is the only
        // one open.
        Assert.Equal(new[] { "_LevelSelect" }, Scenes.Panels.Where(p => p.activeSelf && p.transform.parent.GetComponent<Canvas>() != null).Select(p => p.name));
        // A vertical scroll position of 1 is the top, so the list was not scrolled toward level
        // 17.
        Assert.Equal(1f, Scroll().verticalNormalizedPosition, 4);
        // The header shows the level number without the key's leading zeros.
        Assert.Equal("17", Object.FindObjectOfType<LevelPreviewCanvas>().headerText.text);
        // The menu consumes fromLevel and sets it back to "regular".
        Assert.Equal("regular", MainMenuManager.fromLevel);
        PlayKit.Clean();
    }

    [Fact]
    public void ThePreviewShowsTheSavedStarsOfEachLevel() {
        Fresh.Load("Main Menu", 1);
        Saver.SetStarsForLevel("0002", 1);
        Saver.SetStarsForLevel("0003", 2);
        Saver.SetStarsForLevel("0004", 3);
        Object.FindObjectOfType<MainMenuManager>().ShowMenu("Level Select");
        LevelPreviewCanvas preview = Object.FindObjectOfType<LevelPreviewCanvas>();
        // The levels run out of order, with three stars before none, so each preview must also
        // turn off stars left lit by the one before.
        foreach ((string level, int stars) in new[] { ("0004", 3), ("0001", 0), ("0003", 2), ("0002", 1) }) {
            preview.ShowLevelPreview(level);
            Assert.Equal(stars, new[] { preview.star1, preview.star2, preview.star3 }.Count(s => s.activeSelf));
            // Lit stars fill from star1 upward; together with the count, this also fixes star3.
            Assert.True(preview.star1.activeSelf == stars >= 1 && preview.star2.activeSelf == stars >= 2);
        }
        PlayKit.Clean();
    }

    [Fact]
    public void ANotchLikeSafeAreaLowersTheTray() {
        Fresh.Load("0007", 1);
        // The screen is 1080x1920, with a safe area that starts 80 pixels up and ends 80 short of
        // the top. The level is loaded again so its layout reads this screen.
        Host.SetScreen(1080, 1920, new Rect(0, 80, 1080, 1760));
        Game.Load("0007", 1);
        // Makes two tray tiles: the first at x 3.8 and the next 0.845 to its left, both at y 1.55.
        QuarkManager.qm.MakeAntiQuark(true);
        QuarkManager.qm.MakeAntiQuark(true);
        List<Vector3> tray = GameObject.FindGameObjectsWithTag("AntiHex").Select(g => g.transform.position).ToList();
        Assert.Equal(3.8f, tray[0].x, 3);
        Assert.Equal(3.8f - 0.845f, tray[1].x, 3);
        Assert.All(tray, p => Assert.Equal(1.55f, p.y, 3));
        PlayKit.Clean();
    }
}
