/*
 * Builds a level scene from code: the camera, and a HUD canvas with score, moves, level number,
 * three objective slots, info panels with their toggle buttons, mode buttons and win and lose
 * panels. The managers are then wired to those objects. Tile, anti-quark, floating-label and
 * flavour-sprite templates are built with the shared prefab flag set and handed to the
 * QuarkManager along with its sprites and clips. RegisterTutorials builds each tutorial canvas,
 * fills its dialog lines and registers it under its class name so level assets can name it; it
 * skips the work when the first one is already registered.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level scene "NNNN": the board's managers, the HUD, the tile and anti-quark prefabs, and the
/// tutorial prefabs the level assets name.
/// </summary>
public static partial class Scenes {

    static void Level() {
        MainCamera();

        // The HUD, on a canvas that CanvasSafeAreaScaler fits to the safe area.
        GameObject canvas = Canvas();
        Text score = Txt(canvas, "Score", "0");
        Text moves = Txt(canvas, "Moves");
        Go("moves highlight", canvas).AddComponent<Image>();
        Text levelNumber = Txt(canvas, "Level Number");
        // The level number text is handed to UILevelNumbers as a one-item list.
        levelNumber.gameObject.AddComponent<UILevelNumbers>().levelNumberUIElements = new List<Text> { levelNumber };
        Text[] symbols = new Text[3], supers = new Text[3], subs = new Text[3], goals = new Text[3];
        // Superscript, subscript and goal are children of each objective text; index i of the four
        // arrays is objective slot i + 1.
        for (int i = 0; i < 3; i++) {
            symbols[i] = Txt(canvas, "Objective " + (i + 1));
            supers[i] = Txt(symbols[i].gameObject, "Superscript " + (i + 1));
            subs[i] = Txt(symbols[i].gameObject, "Subscript " + (i + 1));
            goals[i] = Txt(symbols[i].gameObject, "Goal " + (i + 1));
        }
        for (int i = 1; i <= 3; i++) {
            // Each pass declares its own show, so the button "Info i" toggles "Info Panel i"
            // rather than the last panel made.
            GameObject info = Panel(canvas, "Info Panel " + i, -2000);
            ShowInfo show = info.AddComponent<ShowInfo>();
            Txt(info, "Info Text " + i, "About objective " + i);
            Btn(canvas, "Info " + i, () => show.ToggleInfo());
        }
        // ms and gm are declared before the buttons and assigned further down. The lambdas read
        // them when clicked, so the buttons reach the managers made below.
        ModeSelector ms = null;
        Image selectImage = Btn(canvas, "Select", () => ms.SwitchToSelect()).GetComponent<Image>();
        Image swapImage = Btn(canvas, "Swap", () => ms.SwitchToSwap()).GetComponent<Image>();
        // Swap starts grey (113/255 on every channel) while the mode starts as "Select";
        // Game.Screen prints both button colours.
        swapImage.color = new Color(113 / 255.0f, 113 / 255.0f, 113 / 255.0f);
        GameManager gm = null;
        GameObject win = Panel(canvas, "Win Panel");
        Txt(win, "Win Text", "Level complete!");
        Btn(win, "Menu", () => gm.LoadMenu());
        // Both end panels start inactive; the GameManager holds them as winPanel and losePanel.
        win.SetActive(false);
        GameObject lose = Panel(canvas, "Lose Panel");
        Txt(lose, "Lose Text", "Out of moves");
        Btn(lose, "Menu", () => gm.LoadMenu());
        lose.SetActive(false);
        CanvasSafeAreaScaler scaler = canvas.AddComponent<CanvasSafeAreaScaler>();
        prefab = true;
        scaler.safeArea = Go("Safe Area");
        // Stretched over the canvas, as ApplySafeArea's anchors (y 0 to 1) expect.
        scaler.safeArea.GetComponent<RectTransform>().anchorMin = Vector2.zero;
        scaler.safeArea.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        prefab = false;

        Go("Star Manager").AddComponent<StarManager>();
        ObjectiveManager om = Go("Objective Manager").AddComponent<ObjectiveManager>();
        om.symbolTexts = symbols;
        om.superscriptTexts = supers;
        om.subscriptTexts = subs;
        om.goalTexts = goals;
        // gm is assigned here, after the Menu buttons whose lambdas call it.
        gm = Go("Game Manager").AddComponent<GameManager>();
        gm.scoreText = score;
        gm.movesText = moves;
        gm.winPanel = win;
        gm.losePanel = lose;

        // Where matched tiles fly: [0] the score, [1..3] the objective slots (world points above the board).
        AnimatorController ac = Go("Animator Controller").AddComponent<AnimatorController>();
        ac.objectiveLocations = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            ac.objectiveLocations[i] = Go(i == 0 ? "Score Location" : "Objective Location " + i);
            // x runs 0.3, 1.3, 2.3, 3.3 at y 3.4: index 0 is the score, and 1..3 are the
            // objectives.
            ac.objectiveLocations[i].transform.position = new Vector3(0.3f + i, 3.4f, 0);
        }

        // Select mode matches the grey Swap button set above.
        ms = Go("Mode Selector").AddComponent<ModeSelector>();
        ms.mode = "Select";
        ms.selectButton = selectImage;
        ms.swapButton = swapImage;

        // Prefabs: tiles (quarkTypes in the order 0 blue, 1 green, 2 red, 3 electron), anti-quarks,
        // the flavour / spin sprite, the floating meson label and the effects.
        prefab = true;
        Sprite red = Spr("red"), green = Spr("green"), blue = Spr("blue"), electron = Spr("electron");
        // One set of effects is shared by all four tile prefabs, as destroy, row-left and
        // row-right.
        GameObject[] fx = { Go("Destroy FX"), Go("Row Left FX"), Go("Row Right FX") };
        GameObject[] quarkTypes = {
            QuarkPrefab("blue", eColor.blue, blue, fx), QuarkPrefab("green", eColor.green, green, fx),
            QuarkPrefab("red", eColor.red, red, fx), QuarkPrefab("electron", eColor.electron, electron, fx),
        };
        // The child order under the Meson text matters: Game.Collect reads child 0 (Charge) and
        // child 1 (Quark Sub) after the Meson text.
        GameObject floating = Go("Floating Text");
        floating.AddComponent<Canvas>();
        Text meson = Txt(floating, "Meson");
        Txt(meson.gameObject, "Charge");
        Txt(meson.gameObject, "Quark Sub");
        floating.AddComponent<FloatingText>().displayText = meson;
        // The anti-quark order is red, green, blue, unlike quarkTypes, which starts with blue.
        GameObject[] antiTypes = {
            AntiPrefab("antired", eColor.antired, floating), AntiPrefab("antigreen", eColor.antigreen, floating),
            AntiPrefab("antiblue", eColor.antiblue, floating),
        };
        // One flavour-sprite template, tagged and given an ArrowColor like an anti-quark's Flavor
        // child, is handed to QuarkManager as spriteGO.
        GameObject sprite = Go("Flavor Sprite");
        sprite.tag = "FlavorSprite";
        sprite.AddComponent<SpriteRenderer>();
        sprite.AddComponent<ArrowColor>();
        prefab = false;

        GameObject qmObject = Go("Quark Manager");
        // An AudioSource sits on the manager's object next to the clips assigned below;
        // Game.Collect reads the played list of every active source.
        qmObject.AddComponent<AudioSource>();
        QuarkManager qm = qmObject.AddComponent<QuarkManager>();
        qm.quarkTypes = quarkTypes;
        qm.antiTypes = antiTypes;
        // Six flavours and two spins, +0.5 and -0.5.
        qm.flavors = new[] { "up", "down", "charm", "strange", "top", "bottom" };
        qm.spins = new[] { 0.5f, -0.5f };
        qm.red = red;
        qm.green = green;
        qm.blue = blue;
        qm.electron = electron;
        qm.spriteGO = sprite;
        // Indices as SetFlavorSprite reads them: 0 up, 1 charm, 2 strange, 3 top/bottom, 4 down.
        qm.flavorSprites = Sprites("up", "charm", "strange", "top", "down");
        // The anti-flavour sprites follow the same index order as flavorSprites.
        qm.antiflavorSprites = Sprites("anti up", "anti charm", "anti strange", "anti top", "anti down");
        qm.spinSprites = Sprites("spin up", "spin down");
        qm.barFillSFX = Clip("barFill");
        qm.match = Clip("match");
        qm.swapSFX = Clip("swap");
        qm.clickSFX = Clip("click");
        qm.antiQuarkAppear = Clip("antiQuarkAppear");
        qm.makeMeson = Clip("makeMeson");
        qm.meepMerp = Clip("meepMerp");
    }

    /// <summary>A tile: tagged "Hex" ("electron" for electrons, which TutorialLevel2 brings forward),
    /// a collider that does not reach its neighbours (0.866 apart), child 0 the highlight overlay.</summary>
    static GameObject QuarkPrefab(string name, eColor color, Sprite sprite, GameObject[] fx) {
        GameObject g = Go(name);
        // The electron tag puts electrons in their own group in Game.All, listed after the "Hex"
        // tiles.
        g.tag = color == eColor.electron ? "electron" : "Hex";
        g.AddComponent<SpriteRenderer>().sprite = sprite;
        // Two neighbouring circles reach 2 × 0.43 = 0.86 together, less than the 0.866 spacing.
        g.AddComponent<CircleCollider2D>().radius = 0.43f;
        g.AddComponent<Animator>();
        Quark quark = g.AddComponent<Quark>();
        quark.colorName = color;
        quark.destroyFX = fx[0];
        quark.rowLeftFX = fx[1];
        quark.rowRightFX = fx[2];
        Go("Overlay", g).AddComponent<SpriteRenderer>();
        // The overlay is child 0 and starts hidden.
        g.transform.GetChild(0).gameObject.SetActive(false);
        return g;
    }

    /// <summary>An anti-quark: the dragged root, child 0 the AntiQuark with a small collider, child 1 its flavour sprite.</summary>
    static GameObject AntiPrefab(string name, eColor color, GameObject floating) {
        GameObject g = Go(name);
        g.tag = "AntiHex";
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<Animator>();
        // The root's 0.4 collider is where drags start, and Game's drag command presses at the
        // root's position; the AntiQuark child's collider is only 0.1.
        g.AddComponent<CircleCollider2D>().radius = 0.4f;
        g.AddComponent<DragAndDrop>();
        GameObject child = Go("AntiQuark", g);
        child.AddComponent<SpriteRenderer>();
        child.AddComponent<CircleCollider2D>().radius = 0.1f;
        AntiQuark anti = child.AddComponent<AntiQuark>();
        anti.colorName = color;
        anti.floatingText = floating;
        GameObject flavor = Go("Flavor", g);
        flavor.tag = "FlavorSprite";
        flavor.AddComponent<SpriteRenderer>();
        flavor.AddComponent<ArrowColor>();
        return g;
    }

    // ---- tutorial prefabs, registered under their class names (the level assets' tutorialCanvas) ----

    /// <summary>A tutorial canvas (the worldCamera QuarkManager sets) with a dialog box holding its text: child 0, or 1 after a cover.</summary>
    static T Tutorial<T>(out GameObject g, out Text text, string first = "", bool cover = false) where T : MonoBehaviour, new() {
        g = Go(typeof(T).Name);
        g.AddComponent<Canvas>();
        Rect(g, 0, 0, Screen.width, Screen.height);
        T tutorial = g.AddComponent<T>();
        // With a cover, "Cover" is child 0 and the dialog box is child 1; without one, the dialog
        // box is child 0.
        if (cover) {
            Go("Cover", g);
        }
        text = Txt(Go("Dialog Box", g), "Tutorial Text", first);
        // Registered under the class name, which is also the object's name.
        Host.RegisterPrefab(typeof(T).Name, g);
        return tutorial;
    }

    /// <summary>Once per engine (Host.Reset forgets them): the level assets name these prefabs, so they are
    /// registered before any asset loads.</summary>
    static void RegisterTutorials() {
        // TutorialLevel2 is registered first below, so finding it means this method has already
        // run since the last reset.
        if (Resources.Load<GameObject>("TutorialLevel2") != null) {
            return;
        }
        // The earlier prefab value is restored at the end, so a caller that had it set keeps it.
        bool was = prefab;
        prefab = true;

        GameObject g;
        Text text;
        TutorialLevel2 t2 = Tutorial<TutorialLevel2>(out g, out text);
        t2.tutorialText = text;
        // This cover is made after the dialog box, so it is child 1, unlike TutorialLevel3's cover
        // at child 0.
        t2.cover = Go("Cover", g);
        t2.welcomeDialog = new[] { "Welcome to level 2!", "Grey cells are electrons: they match nothing.", "Let's make a baryon." };
        t2.matchDialog = "Drag across the red, green and blue quarks.";
        t2.instructionDialog = new[] { "Each baryon uses one move.", "Watch the move counter!" };

        // Children 0..3: cover, dialog box, info hint (shown while waiting for a tap), character.
        TutorialLevel3 t3 = Tutorial<TutorialLevel3>(out g, out text, "", true);
        t3.tutorialText = text;
        // Made after the dialog box, the hint is child 2 and starts hidden; Character becomes
        // child 3.
        Txt(g, "Info Hint", "Tap an info button to read about an objective.").gameObject.SetActive(false);
        Go("Character", g);
        t3.welcomeDialog = new[] { "Quarks now have flavours: up and down.", "Flavours decide which baryon you make." };
        t3.instructionDialog = new[] { "Two ups and a down make a proton.", "An up and two downs make a neutron." };
        t3.matchDialog = new[] { "The info panels tell you more.", "Good luck!" };

        // Children 0..2 stay hidden until the first proton, neutron or delta.
        TutorialLevelAnti ta = Tutorial<TutorialLevelAnti>(out g, out text, "An anti-quark appeared!");
        ta.tutorialText = text;
        Go("Character", g);
        Go("Cover", g);
        // Child 0 is the dialog box, followed by Character and Cover, so the first message stays
        // hidden along with them.
        for (int i = 0; i < 3; i++) {
            g.transform.GetChild(i).gameObject.SetActive(false);
        }
        ta.welcomeDialog = new[] { "Anti-quarks wait in the tray.", "Each has a colour and a flavour." };
        ta.instructionDialog = new[] { "Drag it onto a quark of its matching colour.", "That makes a meson and clears the row." };
        ta.matchDialog = new[] { "You made a meson!", "Keep going." };

        TutorialLevelSpin ts = Tutorial<TutorialLevelSpin>(out g, out text);
        ts.tutorialText = text;
        ts.welcomeDialog = new[] { "Quarks now have spin.", "Spin is up or down." };
        ts.instructionDialog = new[] { "Match the three glowing quarks.", "All spins alike: a Delta, spin 3/2.", "Now make a proton with mixed spins." };
        ts.matchDialog = new[] { "Mixed spins give spin 1/2.", "Three alike flavours need aligned spins." };

        TutorialLevelStrange tst = Tutorial<TutorialLevelStrange>(out g, out text);
        tst.tutorialText = text;
        // Each of the last three tutorials adds an Overlay after its dialog box, as child 1.
        tst.overlay = Go("Overlay", g);
        tst.strangeDialog = new[] { "Meet the strange quark.", "It makes Sigma, Xi and Omega baryons." };

        TutorialLevelCharm tc = Tutorial<TutorialLevelCharm>(out g, out text);
        tc.tutorialText = text;
        tc.overlay = Go("Overlay", g);
        tc.charmDialog = new[] { "Meet the charm quark.", "Charmed baryons are heavy." };

        TutorialLevelBottom tb = Tutorial<TutorialLevelBottom>(out g, out text);
        tb.tutorialText = text;
        tb.overlay = Go("Overlay", g);
        tb.bottomDialog = new[] { "Meet the bottom quark.", "It is heavier still." };

        prefab = was;
    }
}
