/*
 * Sets up each scene from its name: Build clears the panel list, resets the prefab flag, calls
 * RegisterTutorials and hands off to the matching builder, and Has applies the same name test so
 * callers can check before building. The builders combine small helpers: Go makes or parents an
 * object, Txt, Btn and Panel add UI pieces to it, and Rect sizes the result. The board builders
 * turn the shared prefab flag on around the tiles they make, so those come out as prefabs, and off
 * again before the scene's managers. Button handlers are lambdas over locals that are assigned
 * further down, so each click reaches whatever object the local holds by then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code, as its scene file would: objects, components, serialized fields,
/// prefabs with blank placeholder sprites and clips, and buttons wired to their handlers.
/// </summary>
public static partial class Scenes {

    /// <summary>The objects made as panels (and the credits roll) in the last scene built; the screen lists the active ones.</summary>
    public static readonly List<GameObject> Panels = new List<GameObject>();

    /// <summary>
    /// The page the Physics Link panel's Open button hands to URLOpener.OpenURL.
    /// </summary>
    public const string PhysicsURL = "https://example.org/particle-physics";

    // While true, Go makes prefab objects (outside the scene) instead of scene objects.
    static bool prefab;

    /// <summary>True for the scenes Build knows: the main menu, the two prototype boards and every level with an asset.</summary>
    public static bool Has(string name) {
        RegisterTutorials();
        // The length test comes first, so a resource load is only tried for four-character names:
        // "0012" looks up "Level Scriptable Objects/0012", while "Options" fails at once with no
        // load.
        return name == "Main Menu" || name == "Candy Board" || name == "New Quark Board" ||
            (name.Length == 4 && Resources.Load<LevelScriptableObject>("Level Scriptable Objects/" + name) != null);
    }

    /// <summary>The scene builder for Host.SceneBuilder.</summary>
    public static void Build(string name) {
        // Panels is cleared so it lists only this scene's panels, and prefab is reset so that an
        // earlier build that stopped midway cannot turn this scene's objects into prefabs.
        Panels.Clear();
        prefab = false;
        RegisterTutorials();
        if (name == "Main Menu") {
            MainMenu();
        } else if (name == "Candy Board") {
            CandyBoard();
        } else if (name == "New Quark Board") {
            NewQuarkBoard();
        } else if (Has(name)) {
            Level();
        }
    }

    // ---- helpers ----

    static GameObject Go(string name, GameObject parent = null) {
        if (prefab) {
            // While prefab is set the parent goes to Host.NewPrefab as a transform, so children of
            // a prefab stay inside it.
            return Host.NewPrefab(name, parent == null ? null : parent.transform);
        }
        GameObject g = new GameObject(name);
        if (parent != null) {
            // worldPositionStays false keeps the child's local position, rotation and scale as
            // created rather than adjusting them to keep its world pose.
            g.transform.SetParent(parent.transform, false);
        }
        return g;
    }

    static void Rect(GameObject g, float x, float y, float w, float h) {
        // GetComponent only finds a RectTransform after a UI component such as Image, Text or
        // Canvas has been added, so callers run Rect after that step, as Panel and Canvas do.
        RectTransform rt = g.GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
    }

    static Text Txt(GameObject parent, string name, string text = "") {
        Text t = Go(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Button Btn(GameObject parent, string name, Action click) {
        GameObject g = Go(name, parent);
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        b.onClick.AddListener(click);
        return b;
    }

    /// <summary>A screen-sized panel at anchored (0, y); y far below the screen keeps a sliding panel out of view.</summary>
    static GameObject Panel(GameObject parent, string name, float y = 0) {
        GameObject g = Go(name, parent);
        g.AddComponent<Image>();
        // The size is read from Screen at build time, and the panel is added to Panels even when
        // it starts hidden at y -2000.
        Rect(g, 0, y, Screen.width, Screen.height);
        Panels.Add(g);
        return g;
    }

    static GameObject Canvas(string name = "Canvas") {
        GameObject g = Go(name);
        g.AddComponent<Canvas>();
        Rect(g, 0, 0, Screen.width, Screen.height);
        return g;
    }

    /// <summary>The main camera: orthographic, 10 world units high, centred so the board (x 0..3.75,
    /// y 0.43..-4.33) and the anti-quark tray (y 1.55..2.8) are on screen.</summary>
    static Camera MainCamera() {
        GameObject g = Go("Main Camera");
        g.tag = "MainCamera";
        // With orthographic size 5 the view runs from y -6 to 4 around the centre -1, which covers
        // the board's -4.33..0.43 and the tray's top at 2.8; z -10 places the camera in front of
        // sprites at z 0.
        g.transform.position = new Vector3(1.9f, -1f, -10f);
        Camera cam = g.AddComponent<Camera>();
        cam.orthographicSize = 5f;
        g.AddComponent<AudioSource>();
        return cam;
    }

    static void StarsOff(params GameObject[] stars) {
        foreach (GameObject star in stars) {
            star.SetActive(false);
        }
    }

    static Sprite Spr(string name) {
        // Each placeholder sprite carries a name and nothing more.
        return new Sprite { name = name };
    }

    static AudioClip Clip(string name) {
        return new AudioClip { name = name };
    }

    static Sprite[] Sprites(params string[] names) {
        return Array.ConvertAll(names, Spr);
    }

    // ---- Main Menu ----

    static void MainMenu() {
        // Starts null and is set once the manager exists further down; the lambdas capture the
        // variable, not its value, so a click reaches the manager.
        MainMenuManager mmm = null;
        MainCamera();
        Go("Objective Manager").AddComponent<ObjectiveManager>();
        GameObject canvas = Canvas();

        GameObject main = Panel(canvas, "_MainMenu");
        Txt(main, "Title", "Quarks");
        foreach (string menu in new[] { "Level Select", "Level Select 2", "Options", "Credits", "Tutorial" }) {
            // Each loop pass has its own menu variable, so every button passes its own name rather
            // than the last one.
            Btn(main, menu, () => mmm.ShowMenu(menu));
        }
        GameObject quit = Btn(main, "Quit", () => mmm.QuitGame()).gameObject;
        // Created inside the main panel and parked below the screen at -2000 until URLOpener
        // brings it up.
        GameObject linkPanel = Panel(main, "Physics Link", -2000);
        URLOpener link = linkPanel.AddComponent<URLOpener>();
        Btn(main, "Physics", () => link.DoubleCheck());
        Txt(linkPanel, "Link Text", "Open the physics page?");
        Btn(linkPanel, "Open", () => link.OpenURL(PhysicsURL));
        Btn(linkPanel, "Cancel", () => link.DoubleCheckCanceled());

        // Level Select: the scroll list of level buttons and the preview panel they open. The preview
        // is made before the MainMenuManager, so its Start runs first (MainMenuManager.Start may open it).
        GameObject select = Panel(canvas, "_LevelSelect");
        GameObject scroll = Go("Level Scroll", select);
        ScrollRect levelScroll = scroll.AddComponent<ScrollRect>();
        // A vertical normalized position of 1 is the top, so the list opens at the first level.
        levelScroll.verticalNormalizedPosition = 1;
        LevelPreviewCanvas preview = null;
        for (int n = 1; n <= 32; n++) {
            // D4 pads to four digits, so n = 7 gives "0007", matching the asset names and the
            // length test in Has.
            string key = n.ToString("D4");
            // preview is still null here; it is captured and assigned once the preview panel is
            // built below.
            Button b = Btn(scroll, key, () => preview.ShowLevelPreview(key));
            LevelSelectStar star = b.gameObject.AddComponent<LevelSelectStar>();
            star.level = key;
            star.star1 = Go("Star 1", b.gameObject);
            star.star2 = Go("Star 2", b.gameObject);
            star.star3 = Go("Star 3", b.gameObject);
        }
        Btn(select, "Main Menu", () => mmm.ShowMenu("Main Menu"));
        GameObject pv = Panel(select, "Level Preview", -2000);
        preview = pv.AddComponent<LevelPreviewCanvas>();
        preview.headerText = Txt(pv, "Level Header");
        preview.star1 = Txt(pv, "Preview Star 1", "*").gameObject;
        preview.star2 = Txt(pv, "Preview Star 2", "*").gameObject;
        preview.star3 = Txt(pv, "Preview Star 3", "*").gameObject;
        // All three preview stars start hidden.
        StarsOff(preview.star1, preview.star2, preview.star3);
        Btn(pv, "Play", () => preview.LoadLevel());
        // Children 5, 6, 7: the objective slots; under each, 1 goal, 2 superscript, 3 subscript.
        GameObject[] slots = new GameObject[3];
        for (int i = 1; i <= 3; i++) {
            GameObject slot = Txt(pv, "Objective " + i).gameObject;
            Go("Icon " + i, slot).AddComponent<Image>();
            Txt(slot, "Goal " + i);
            Txt(slot, "Superscript " + i);
            Txt(slot, "Subscript " + i);
            slots[i - 1] = slot;
        }
        preview.objective1Text = slots[0];
        preview.objective2Text = slots[1];
        preview.objective3Text = slots[2];
        Btn(pv, "Back", () => preview.MoveCanvasOut());

        // Level Select 2: the same levels with the GeV preview (child 7 is its goal text).
        GameObject select2 = Panel(canvas, "_LevelSelect2");
        LevelPreviewGeVCanvas gev = null;
        for (int n = 1; n <= 32; n++) {
            string key = n.ToString("D4");
            // This list gets no LevelSelectStar components, so its buttons show no stars.
            Btn(select2, key, () => gev.ShowLevelPreview(key));
        }
        Btn(select2, "Main Menu", () => mmm.ShowMenu("Main Menu"));
        GameObject gp = Panel(select2, "GeV Preview", -2000);
        gev = gp.AddComponent<LevelPreviewGeVCanvas>();
        gev.headerText = Txt(gp, "GeV Header");
        gev.star1 = Txt(gp, "GeV Star 1", "*").gameObject;
        gev.star2 = Txt(gp, "GeV Star 2", "*").gameObject;
        gev.star3 = Txt(gp, "GeV Star 3", "*").gameObject;
        StarsOff(gev.star1, gev.star2, gev.star3);
        Btn(gp, "Play", () => gev.LoadLevel());
        Btn(gp, "Back", () => gev.MoveCanvasOut());
        Go("GeV Icon", gp).AddComponent<Image>();
        gev.objectiveText = Txt(gp, "GeV Goal").gameObject;

        GameObject options = Panel(canvas, "_Options");
        Slider music = Go("Music Slider", options).AddComponent<Slider>();
        // The new value v is dropped; AdjustMusic gets no argument.
        music.onValueChanged.AddListener(v => mmm.AdjustMusic());
        GameObject sfxObject = Go("SFX Slider", options);
        // The SFX slider object has its own AudioSource, separate from the manager's.
        sfxObject.AddComponent<AudioSource>();
        Slider sfx = sfxObject.AddComponent<Slider>();
        sfx.onValueChanged.AddListener(v => mmm.AdjustSFX());
        Btn(options, "Main Menu", () => mmm.ShowMenu("Main Menu"));

        GameObject creditsPanel = Panel(canvas, "_Credits");
        Credits credits = creditsPanel.AddComponent<Credits>();
        Text roll = Txt(creditsPanel, "Credits Roll", "Design, code and art: the quark team");
        // The roll is 2250 high, much taller than the thanks line at 100, with both at x 2 and the
        // thanks starting 300 lower.
        Rect(roll.gameObject, 2, 0, 0, 2250);
        Text thanks = Txt(creditsPanel, "Credits Thanks", "Thanks for playing");
        Rect(thanks.gameObject, 2, -300, 0, 100);
        Panels.Add(roll.gameObject);
        // Order matters: roll first, thanks second.
        credits.creditsComponents = new[] { roll.GetComponent<RectTransform>(), thanks.GetComponent<RectTransform>() };
        Btn(creditsPanel, "Reset", () => credits.Reset());
        Btn(creditsPanel, "Main Menu", () => mmm.ShowMenu("Main Menu"));

        GameObject tutorial = Panel(canvas, "_Tutorial");
        Txt(tutorial, "Tutorial Text", "Match a red, a green and a blue quark to make a baryon.");
        // The tutorial button loads level "0001" through the manager, not through a preview.
        Btn(tutorial, "Play Tutorial", () => mmm.LoadLevel("0001"));
        Btn(tutorial, "Main Menu", () => mmm.ShowMenu("Main Menu"));

        GameObject manager = Go("Main Menu Manager");
        manager.AddComponent<AudioSource>();
        mmm = manager.AddComponent<MainMenuManager>();
        // The manager's panel and control fields are filled in after AddComponent, pointing at the
        // objects built above.
        mmm._MainMenu = main;
        mmm._Credits = creditsPanel;
        mmm._LevelSelect = select;
        mmm._LevelSelect2 = select2;
        mmm._Options = options;
        mmm._Tutorial = tutorial;
        mmm.QuitButton = quit;
        mmm.levelScroll = levelScroll;
        mmm.play = Clip("play");
        mmm.button = Clip("button");
        mmm.musicSlider = music;
        mmm.SFXSlider = sfx;
    }

    // ---- the prototype boards ----

    static void ProtoCommon() {
        MainCamera();
        GameObject canvas = Canvas();
        GameObject gmObject = Go("Game Manager");
        // The "gm" tag goes on the Game Manager object before its component is added.
        gmObject.tag = "gm";
        GameManager gm = gmObject.AddComponent<GameManager>();
        // The score label sits on this scene's canvas and starts at "0".
        gm.scoreText = Txt(canvas, "Score", "0");
        Go("Rule Manager").AddComponent<RuleManager>();
    }

    /// <summary>
    /// Paired by index with candyTints: i = 1 is "electron" with the dark green tint; the order
    /// differs from NewQuarkBoard's colours.
    /// </summary>
    static readonly string[] candyColors = { "blue", "electron", "green", "red" };
    static readonly Color[] candyTints = {
        new Color(0.29803923f, 0.27058825f, 1f, 1f),
        new Color(0f, 0.46274513f, 0.003921569f, 1f),
        new Color(0.28235295f, 1f, 0.25882354f, 1f),
        new Color(1f, 0.16078432f, 0.16078432f, 1f),
    };

    static void CandyBoard() {
        ProtoCommon();
        // From here until prefab is reset, the candies, their Flavor children and the Pivot are
        // made as prefabs, not scene objects.
        prefab = true;
        Sprite[] flavorSprites = Sprites("up", "charm", "strange", "top");
        GameObject[] candies = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            GameObject g = Go(candyColors[i]);
            g.AddComponent<SpriteRenderer>().color = candyTints[i];
            g.AddComponent<Animator>();
            Candy candy = g.AddComponent<Candy>();
            candy.colorName = candyColors[i];
            // Every candy shares this one four-sprite array.
            candy.flavorSprites = flavorSprites;
            g.AddComponent<QuarkOLD>().colorName = candyColors[i];
            // While prefab is set, Go passes the candy's transform to Host.NewPrefab, so Flavor
            // becomes a child inside the candy prefab.
            Go("Flavor", g).AddComponent<SpriteRenderer>();
            candies[i] = g;
        }
        GameObject pivot = Go("Pivot");
        pivot.AddComponent<SpriteRenderer>();
        // Reset before the Candy Manager so that it is a scene object, holding references to the
        // prefabs.
        prefab = false;

        GameObject cmObject = Go("Candy Manager");
        cmObject.tag = "cm";
        CandyManager cm = cmObject.AddComponent<CandyManager>();
        cm.candy = candies;
        cm.pivotPoint = pivot;
    }

    static void NewQuarkBoard() {
        ProtoCommon();
        prefab = true;
        string[] colors = { "red", "green", "blue", "electron" };
        Color[] tints = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(0f, 0.46f, 0f) };
        GameObject[] quarks = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            GameObject g = Go(colors[i]);
            // Only the electron prefab is tagged "electron"; the three colour quarks share the
            // "Hex" tag.
            g.tag = colors[i] == "electron" ? "electron" : "Hex";
            g.AddComponent<SpriteRenderer>().color = tints[i];
            // Quark.SetPosition puts rows 0.866 apart, so a radius of 0.43 leaves neighbouring
            // colliders in a column almost touching: 2 × 0.43 = 0.86.
            g.AddComponent<CircleCollider2D>().radius = 0.43f;
            g.AddComponent<Animator>();
            g.AddComponent<NewQuark>().colorName = colors[i];
            // The hover logger sits on these tiles: after `click` the pointer rests on one.
            g.AddComponent<DestroyTest>();
            quarks[i] = g;
        }
        GameObject sprite = Go("Flavor Sprite");
        sprite.tag = "FlavorSprite";
        sprite.AddComponent<SpriteRenderer>();
        // Turned off before the manager, as in CandyBoard, so only the tiles and the Flavor Sprite
        // are prefabs.
        prefab = false;

        NewQuarkManager nqm = Go("New Quark Manager").AddComponent<NewQuarkManager>();
        nqm.candy = quarks;
        nqm.flavors = new[] { "up", "down", "charm", "strange", "top", "bottom" };
        // The two spin values, +0.5 and -0.5, in the order that matches spinSprites below.
        nqm.spins = new[] { 0.5f, -0.5f };
        nqm.spriteGO = sprite;
        nqm.flavorSprites = Sprites("up", "charm", "strange", "top");
        nqm.spinSprites = Sprites("spin up", "spin down");
    }
}
