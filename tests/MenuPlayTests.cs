/*
 * Drives the main menu scene end to end with play commands and reads back which panels show,
 * slider and saved values, scroll positions, preview contents and panel positions. Shown turns the
 * six panels into a string of 0s and 1s, and WinAndGoBack forces a win in a loaded level and
 * presses Menu, so returning to the menu from a level can be tested. Some tests save stars or the
 * next level, then reload the menu with Game.Load so that it reads those saved values.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static PlayKit;
using Object = UnityEngine.Object;

/// <summary>
/// End to end: the main menu as play/ builds it, driven by play's commands.
/// </summary>
public class MenuPlayTests {
    static MainMenuManager Menu => Object.FindObjectOfType<MainMenuManager>();

    /// <summary>1 for each panel that shows: main menu, level select, level select 2, options, credits, tutorial.</summary>
    static string Shown() {
        MainMenuManager m = Menu;
        // The digits follow the array order, so "010000" means only level select shows.
        return string.Concat(new[] { m._MainMenu, m._LevelSelect, m._LevelSelect2, m._Options, m._Credits, m._Tutorial }.Select(p => p.activeSelf ? 1 : 0));
    }

    /// <summary>Meets the loaded level's goals and presses the win panel's Menu button.</summary>
    static void WinAndGoBack() {
        // Zeroing every goal before CheckWinLose makes the level count as won, which brings up the
        // win panel whose Menu button is pressed next.
        ObjectiveManager.om.objectiveGoals = new List<int> { 0, 0, 0 };
        GameManager.gm.CheckWinLose();
        Do("button Menu");
    }

    [Fact]
    public void EachMenuButtonShowsItsPanelAloneWithASound() {
        Fresh.Load("Main Menu");
        string[] names = { "Level Select", "Level Select 2", "Options", "Credits", "Tutorial" };
        Assert.Equal("100000", Shown());
        for (int i = 0; i < names.Length; i++) {
            Do("button " + names[i]);
            // Puts a 1 at position i + 1: i = 0 gives "010000" and i = 4 gives "000001".
            Assert.Equal("000000".Remove(i + 1, 1).Insert(i + 1, "1"), Shown());
            Do("button Main Menu");
            Assert.Equal("100000", Shown());
        }
        // Five panels, each opened and closed with a button, give ten "button" sounds.
        Assert.Equal(Enumerable.Repeat("button", 10), Menu.GetComponent<AudioSource>().played.Select(c => c.name));
        // A name that matches no panel hides all of them.
        Menu.ShowMenu("Nowhere");
        Assert.Equal("000000", Shown());
    }

    [Fact]
    public void BackFromALevelShowsItsPreviewOrTheCredits() {
        Fresh.Load("0004");
        WinAndGoBack();
        LevelPreviewCanvas preview = Object.FindObjectOfType<LevelPreviewCanvas>();
        Assert.Equal(("Main Menu", "010000"), (SceneManager.GetActiveScene().name, Shown()));
        // Coming back from level 4 scrolls the list to 1 - 4/33, about 0.8788, with its preview
        // open and slid to the centre.
        Assert.Equal(1 - 4f / 33, Menu.levelScroll.verticalNormalizedPosition, 4);
        Assert.Equal(("0004", "04"), (preview.levelToLoad, preview.headerText.text));
        Near(Vector2.zero, preview.GetComponent<RectTransform>().anchoredPosition);
        Game.Load("Main Menu");
        Assert.Equal("100000", Shown());

        Game.Load("0032");
        WinAndGoBack();
        // Winning 0032, the last level, returns to the credits, the fifth panel.
        Assert.Equal("000010", Shown());
    }

    [Fact]
    public void OptionSlidersSaveTheVolumeAndScaleTheSources() {
        Fresh.Load("Main Menu");
        Do("button Options", "slider Music Slider 40", "slider SFX Slider 25");
        Assert.Equal((40, 25), (Saver.GetMusicVolume(), Saver.GetSfxVolume()));
        AudioSource sample = Get<AudioSource>("SFX Slider");
        // Volumes are the slider values over 100: music 0.4 on the camera, effects 0.25 on the
        // slider's and the menu's sources.
        Assert.Equal(new[] { 0.4f, 0.25f, 0.25f }, new Component[] { Camera.main, sample, Menu }.Select(c => c.GetComponent<AudioSource>().volume));
        // Moving the effects slider plays the button clip as a sample.
        Assert.Equal("button", sample.played.Last().name);

        Game.Load("Main Menu");
        // A reloaded menu reads its slider values and music volume back from the saved settings.
        Assert.Equal((40f, 25f, 0.4f), (Menu.musicSlider.value, Menu.SFXSlider.value, Camera.main.GetComponent<AudioSource>().volume));
        Game.Load("0004", 1);
        Assert.Equal(0.25f, QuarkManager.qm.GetComponent<AudioSource>().volume);
        Clean();
    }

    [Fact]
    public void LevelSelectShowsSavedStarsLocksLevelsPastTheNextAndScrollsToIt() {
        Fresh.Load("Main Menu");
        Saver.SetStarsForLevel("0001", 3);
        Saver.SetStarsForLevel("0002", 1);
        Saver.SetStarsForLevel("0003", 2);
        Saver.SetNextLevel(3);
        Game.Load("Main Menu");
        Do("button Level Select");
        // Every LevelSelectStar in the scene: one for each of the 32 levels.
        List<LevelSelectStar> levels = Game.All().Select(g => g.GetComponent<LevelSelectStar>()).Where(l => l != null).ToList();
        Assert.Equal(32, levels.Count);
        Assert.Equal(new[] { 3, 1, 2, 0, 0 }, levels.Take(5).Select(l => new[] { l.star1, l.star2, l.star3 }.Count(s => s.activeSelf)));
        // With the next level saved as 3, only levels 1 to 3 can be pressed.
        Assert.Equal(Enumerable.Range(1, 32).Select(n => n <= 3), levels.Select(l => l.GetComponent<Button>().interactable));
        // Game.Run reports a locked button as text instead of pressing it.
        Assert.StartsWith("button \"0004\" is locked", Game.Run("button 0004"));
        // The list scrolls to 1 - 2/33, about 0.9394.
        Assert.Equal(1 - 2f / 33, Menu.levelScroll.verticalNormalizedPosition, 4);
    }

    [Fact]
    public void LevelPreviewsShowTheAssetSlideInAndOutAndPlayLoadsTheLevel() {
        Fresh.Load("Main Menu");
        Saver.SetNextLevel(15);
        Saver.SetStarsForLevel("0015", 2);
        Game.Load("Main Menu");
        Do("button Level Select 2", "button 0001");
        LevelPreviewGeVCanvas gev = Object.FindObjectOfType<LevelPreviewGeVCanvas>();
        Assert.Equal("Make 3 Baryons!", gev.objectiveText.GetComponent<Text>().text);
        Do("button 0002");
        Assert.Equal(("Make 5 Baryons!", "02"), (gev.objectiveText.GetComponent<Text>().text, gev.headerText.text));

        Do("button Main Menu", "button Level Select", "button 0015");
        LevelPreviewCanvas preview = Object.FindObjectOfType<LevelPreviewCanvas>();
        Transform[] slots = { preview.objective1Text.transform, preview.objective2Text.transform, preview.objective3Text.transform };
        // Each slot: symbol, goal, superscript, subscript.
        Assert.Equal(new[] { "Σ 6 ++ c", "Ξ 4 ++ cc", "Ω 3 ++ ccc" }, slots.Select(s =>
            string.Join(" ", new[] { s, s.GetChild(1), s.GetChild(2), s.GetChild(3) }.Select(t => t.GetComponent<Text>().text))));
        Assert.Equal("15", preview.headerText.text);
        // Two saved stars show the first two star icons.
        Assert.Equal(new[] { true, true, false }, new[] { preview.star1, preview.star2, preview.star3 }.Select(s => s.activeSelf));
        RectTransform panel = preview.GetComponent<RectTransform>();
        Near(Vector2.zero, panel.anchoredPosition);
        Do("button Back");
        // Back slides the preview down to y -2000.
        Near(new Vector2(0, -2000), panel.anchoredPosition);

        Do("button 0015", "button Play");
        Assert.Equal(("0015", "0015"), (SceneManager.GetActiveScene().name, QuarkManager.qm.levelData.level));
    }

    [Fact]
    public void CreditsRiseEachFixedStepAndResetPutsThemBack() {
        Fresh.Load("Main Menu");
        Do("button Credits");
        Credits credits = Object.FindObjectOfType<Credits>();
        RectTransform roll = credits.creditsComponents[0], thanks = credits.creditsComponents[1];
        float y = roll.anchoredPosition.y;
        Assert.True(y > 0);
        Game.Step();
        Game.Step();
        // Two steps move the roll up by 20, 10 each, and the thanks block stays 300 below it.
        Assert.Equal((y + 20, y + 20 - 300), (roll.anchoredPosition.y, thanks.anchoredPosition.y));
        Get<Button>("Reset").onClick.Invoke();
        // Reset puts both parts back at (2, 0) and gives the roll a height of 2250.
        Near(new Vector2(2, 0), roll.anchoredPosition);
        Near(new Vector2(2, 0), thanks.anchoredPosition);
        Assert.Equal(2250, roll.sizeDelta.y);
        Game.Step();
        Near(new Vector2(2, 10), roll.anchoredPosition);
        Clean();
    }

    [Fact]
    public void PhysicsLinkConfirmSlidesInOpensTheAddressAndSlidesOut() {
        Fresh.Load("Main Menu");
        RectTransform panel = Panel("Physics Link").GetComponent<RectTransform>();
        Do("button Physics");
        Near(Vector2.zero, panel.anchoredPosition);
        Do("button Open");
        // Open records exactly one URL, the physics link, on Application.
        Assert.Equal(new[] { Scenes.PhysicsURL }, Application.openedURLs);
        Do("button Cancel");
        Near(new Vector2(0, -2000), panel.anchoredPosition);
    }

    [Fact]
    public void QuitEndsTheProgram() {
        Fresh.Load("Main Menu");
        Assert.False(Application.quitRequested);
        Do("button Quit");
        // Quit sets Application's quit flag.
        Assert.True(Application.quitRequested);
    }
}
