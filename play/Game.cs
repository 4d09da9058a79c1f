/*
 * Drives a scene from text commands and reports it as text. Load clears the buffers, moves the log
 * and URL marks to the current ends, loads the scene and settles it. Run splits one command line,
 * and Command turns it into host mouse presses, moves and releases, button or slider calls, waits
 * or broadcast messages. Every frame goes through Step, which lets Collect copy newly played clips
 * and new meson labels into shared lists. Settle runs frames until no coroutine has run for two
 * frames. Screen then renders the board, tray, UI state and extras, and drains those lists and
 * marks so each item appears on one screen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part at run time: turns commands into mouse input and button presses, runs frames
/// until the game is idle and prints the screen as text.
/// </summary>
public static class Game {

    /// <summary>The most frames a command runs while waiting for idle (20 s of game time).</summary>
    public const int MaxFrames = 1000;

    // Every tag the scenes and the game use; with "Untagged" they reach every active scene object.
    static readonly string[] tags = { "Untagged", "MainCamera", "Hex", "electron", "AntiHex", "FlavorSprite", "gm", "cm" };
    /// <summary>
    /// Per audio source, how many entries of its played list Collect has already copied into
    /// sounds, so each later pass appends only the new clips. Load clears it; otherwise entries
    /// stay between screens.
    /// </summary>
    static readonly Dictionary<AudioSource, int> heard = new Dictionary<AudioSource, int>();
    /// <summary>
    /// Clip names and meson labels gathered frame by frame since the last screen; Screen prints and
    /// then clears both, so each appears on one screen only.
    /// </summary>
    static readonly List<string> sounds = new List<string>(), labels = new List<string>();
    /// <summary>
    /// The FloatingText recorded last. A label stays in the scene for several frames, and comparing
    /// by reference records it once rather than once per frame.
    /// </summary>
    static FloatingText lastLabel;
    /// <summary>
    /// Counts of Host.Log entries and opened URLs already shown. Load sets them to the current
    /// counts, so lines from before the load never appear, while lines logged during the load do.
    /// </summary>
    static int logMark, urlMark;

    /// <summary>Sets the scene builder, seeds Random when asked, loads the scene, runs it to idle and returns the screen.</summary>
    public static string Load(string scene, int? seed = null) {
        Host.SceneBuilder = Scenes.Build;
        logMark = Host.Log.Count;
        urlMark = Application.openedURLs.Count;
        heard.Clear();
        sounds.Clear();
        labels.Clear();
        if (seed.HasValue) {
            // Seeding happens before LoadScene, so random choices made while the scene is built
            // repeat for the same seed.
            UnityEngine.Random.InitState(seed.Value);
        }
        Host.LoadScene(scene);
        Settle();
        return Screen();
    }

    /// <summary>Carries out one command line, runs frames until idle and returns the screen, or a one-line
    /// message when the command cannot be carried out.</summary>
    public static string Run(string commandLine) {
        try {
            // RemoveEmptyEntries treats a run of spaces as one separator, so "click  1 2" works.
            // Command returns null when it ran, and then the screen is built.
            return Command(commandLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries)) ?? Screen();
        } catch (Exception e) {
            // Any exception from the command, or from the game scripts during its frames, becomes
            // one line; the sounds, labels and log lines gathered so far are kept for the next
            // screen.
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary>
    /// Each branch that breaks ends in Collect and Settle; an early return gives the message that
    /// is shown instead of the screen.
    /// </summary>
    static string Command(string[] w) {
        if (w.Length == 0) {
            return "empty command";
        }
        string rest = string.Join(" ", w.Skip(1)), missing;
        List<GameObject> tiles;
        switch (w[0]) {
            // Pairs are counted from the word count and clamped to 1..3: "select 0 0 1 1 2 2" has
            // 7 words, and (7 - 1) / 2 = 3. With four pairs the count still clamps to 3, Tiles
            // expects 7 words, sees 9 and returns its usage line.
            case "select":
                // One or two tiles are allowed too: a selection CheckQuarks discards.
                if ((missing = Tiles(w, 1, Math.Clamp((w.Length - 1) / 2, 1, 3), out tiles)) != null) {
                    return missing;
                }
                // A press on the first tile, then one move per further tile with a frame after
                // each so the game sees every tile in order, then the release.
                Host.MouseDown(ScreenPoint(tiles[0]));
                Step();
                foreach (GameObject tile in tiles.Skip(1)) {
                    Host.MouseMove(ScreenPoint(tile));
                    Step();
                }
                Host.MouseUp();
                Step();
                break;
            case "swap":
            case "click":
                if ((missing = Tiles(w, 1, w[0] == "swap" ? 2 : 1, out tiles)) != null) {
                    return missing;
                }
                // Swap clicks its two tiles in the order given; each click is a press and a
                // release, with a frame after each.
                tiles.ForEach(Click);
                break;
            case "drag": {
                // The number is matched against antiIndex, not against the position in the tray; a
                // missing or non-numeric index gives null and the message below.
                AntiQuark anti = w.Length > 1 && int.TryParse(w[1], out int index) ? Antis().FirstOrDefault(a => a.antiIndex == index) : null;
                if (anti == null) {
                    return "no anti-quark " + (w.Length > 1 ? w[1] : "") + " in the tray";
                }
                if ((missing = Tiles(w, 2, 1, out tiles)) != null) {
                    return missing;
                }
                // The press starts on the anti-quark's parent, the dragged root. Ten moves at i/10
                // of the way, one frame each, end exactly on the tile.
                Vector2 from = ScreenPoint(anti.transform.parent.gameObject), to = ScreenPoint(tiles[0]);
                Host.MouseDown(from);
                Step();
                for (int i = 1; i <= 10; i++) {
                    Host.MouseMove(Vector2.Lerp(from, to, i / 10f));
                    Step();
                }
                Host.MouseUp();
                Step();
                break;
            }
            case "tap":
                // The screen's bottom-left corner: no collider is there in any scene.
                Host.MouseDown(new Vector2(2, 2));
                Step();
                Host.MouseUp();
                Step();
                break;
            case "button": {
                // The name is the rest of the line joined with single spaces and must equal the
                // object's name exactly. A non-interactable button is reported as locked and is
                // not invoked.
                Button b = Find<Button>(rest);
                if (b == null || !b.interactable) {
                    return "button \"" + rest + "\" " + (b == null ? "not found" : "is locked");
                }
                b.onClick.Invoke();
                break;
            }
            case "slider": {
                // The name is every word between the command and the last one, which is the value:
                // "slider Music Volume 0.5" gives "Music Volume" and 0.5. With fewer than three
                // words no slider is looked up, so the reply is "not found".
                string name = string.Join(" ", w.Skip(1).Take(w.Length - 2));
                Slider s = w.Length > 2 ? Find<Slider>(name) : null;
                if (s == null || !float.TryParse(w[w.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value)) {
                    return s == null ? "slider \"" + name + "\" not found" : "usage: slider NAME VALUE";
                }
                // The listeners are invoked here with the parsed value; parsing with the invariant
                // culture reads "0.5" the same in every locale.
                s.value = value;
                s.onValueChanged.Invoke(value);
                break;
            }
            case "wait":
                if (w.Length != 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) {
                    return "usage: wait SECONDS";
                }
                // The frame count is the ceiling of seconds over the frame time. Subtracting 1e-4
                // stops a quotient such as 3.00001, which comes from float error, from rounding up
                // to 4. Zero or negative seconds run no frames.
                for (int i = (int)Math.Ceiling(seconds / Host.FrameTime - 1e-4); i > 0; i--) {
                    Step();
                }
                // There is no Settle here: the screen shows the state exactly after the waited
                // time, possibly with coroutines still running. Step has already collected each
                // frame's sounds and labels.
                return null;
            case "send": {
                GameObject tile = null;
                // "send METHOD q r" passes that tile as the message argument; "send METHOD" passes
                // null.
                if (w.Length == 4) {
                    if ((missing = Tiles(w, 2, 1, out tiles)) != null) {
                        return missing;
                    }
                    tile = tiles[0];
                } else if (w.Length != 2) {
                    return "usage: send METHOD [q r]";
                }
                // Every active object with a script that declares the method gets the message.
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                // Types are taken from the game scripts' assembly. GetMethod throws
                // AmbiguousMatchException for an overloaded name, which Run reports as an error
                // line.
                List<Type> types = typeof(QuarkManager).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && t.GetMethod(w[1], flags) != null).ToList();
                MethodInfo get = typeof(GameObject).GetMethod("GetComponent", Type.EmptyTypes);
                // GetComponent<T>() is built per type through MakeGenericMethod; an object is a
                // receiver when any of these types finds a component on it.
                List<GameObject> receivers = All().Where(g => types.Any(t => get.MakeGenericMethod(t).Invoke(g, null) != null)).ToList();
                if (receivers.Count == 0) {
                    return "nothing has " + w[1];
                }
                // Each receiver gets the message once, in All's order.
                receivers.ForEach(g => g.SendMessage(w[1], tile));
                break;
            }
            default:
                return "unknown command: " + w[0];
        }
        // Collect catches clips played by button, slider and send handlers, which run outside any
        // frame, before Settle's frames begin.
        Collect();
        Settle();
        return null;
    }

    /// <summary>One frame; the sounds and meson labels it produced are kept for the next screen.</summary>
    public static void Step() {
        Host.Frame();
        Collect();
    }

    /// <summary>Frames until no coroutine has run for two frames in a row, at most MaxFrames.</summary>
    public static void Settle() {
        // quiet counts consecutive frames without a coroutine and drops back to 0 when one runs:
        // coroutine counts 3, 0, 0 stop after the third frame. At least two frames always run.
        for (int i = 0, quiet = 0; i < MaxFrames && quiet < 2; i++) {
            Step();
            quiet = Host.CoroutineCount == 0 ? quiet + 1 : 0;
        }
    }

    static void Collect() {
        // Only sources on active objects are read. A source whose object is inactive is skipped,
        // and the clips it played meanwhile appear once it is active again, because its seen count
        // is unchanged.
        foreach (AudioSource source in All().Select(g => g.GetComponent<AudioSource>()).Where(a => a != null)) {
            heard.TryGetValue(source, out int seen);
            sounds.AddRange(source.played.Skip(seen).Select(c => c != null ? c.name : "null"));
            heard[source] = source.played.Count;
        }
        // Only one FloatingText is looked at. A new instance adds a label made of the Meson text
        // and its children 0 and 1 (Charge and Quark Sub in the level's prefab), joined with no
        // separator.
        FloatingText label = UnityEngine.Object.FindObjectOfType<FloatingText>();
        if (label != null && !ReferenceEquals(label, lastLabel)) {
            lastLabel = label;
            Transform t = label.displayText.transform;
            labels.Add(label.displayText.text + t.GetChild(0).GetComponent<Text>().text + t.GetChild(1).GetComponent<Text>().text);
        }
    }

    static void Click(GameObject tile) {
        Host.MouseDown(ScreenPoint(tile));
        Step();
        Host.MouseUp();
        Step();
    }

    /// <summary>Every active scene object (in creation order within each tag).</summary>
    public static List<GameObject> All() {
        // FindGameObjectsWithTag returns active objects only, so inactive objects, and objects
        // whose tag is missing from the list, are never reached. The groups come in the list's tag
        // order.
        return tags.SelectMany(GameObject.FindGameObjectsWithTag).ToList();
    }

    static T Find<T>(string name) where T : Component {
        // The first active object with exactly this name that carries a T; objects under earlier
        // tags win.
        return All().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
    }

    /// <summary>The active tile (Quark, NewQuark or Candy) at q, r, or null.</summary>
    public static GameObject Tile(int q, int r) {
        // When two tiles share a slot, the first in All's order is returned.
        return All().FirstOrDefault(g => TileInfo(g) is var t && t.HasValue && t.Value.q == q && t.Value.r == r);
    }

    /// <summary>A tile's slot, colour, flavour ("" when it has none) and spin; null for other objects.</summary>
    static (int q, int r, string color, string flavor, float spin)? TileInfo(GameObject g) {
        // A Quark is read first, then a NewQuark, then a Candy. A Quark's flavour counts only when
        // it has a flavour sprite; otherwise "" is returned, whatever its flavor field holds.
        Quark quark = g.GetComponent<Quark>();
        NewQuark nq = g.GetComponent<NewQuark>();
        Candy candy = g.GetComponent<Candy>();
        if (quark != null) {
            return (quark.q, quark.r, quark.colorName.ToString(), quark.flavorSprite != null ? quark.flavor.ToString() : "", quark.spin);
        }
        if (nq != null) {
            return (nq.q, nq.r, nq.colorName, nq.flavor, nq.spin);
        }
        return candy != null ? (candy.q, candy.r, candy.colorName, candy.flavor, candy.spin) : null;
    }

    static string Tiles(string[] w, int start, int count, out List<GameObject> tiles) {
        tiles = new List<GameObject>();
        // The words from start must be exactly count q r pairs, or a usage line is returned: "swap
        // 1 2" has 3 words, not 1 + 4, and gives "usage: swap q r q r".
        if (w.Length != start + 2 * count) {
            return "usage: " + w[0] + (w[0] == "drag" ? " i" : "") + string.Concat(Enumerable.Repeat(" q r", count));
        }
        for (int i = start; i < w.Length; i += 2) {
            // A pair that is not two integers, or that names no tile, is reported with its raw
            // words.
            GameObject tile = int.TryParse(w[i], out int q) && int.TryParse(w[i + 1], out int r) ? Tile(q, r) : null;
            if (tile == null) {
                return "no tile at " + w[i] + " " + w[i + 1];
            }
            tiles.Add(tile);
        }
        return null;
    }

    static List<AntiQuark> Antis() {
        // GetComponentInChildren also looks at the root itself, so an AntiQuark on either the root
        // or a child is found.
        return GameObject.FindGameObjectsWithTag("AntiHex").Select(g => g.GetComponentInChildren<AntiQuark>()).Where(a => a != null).ToList();
    }

    /// <summary>The screen pixel of an object's position through Camera.main.</summary>
    public static Vector2 ScreenPoint(GameObject g) {
        // WorldToScreenPoint returns a Vector3; the conversion to Vector2 drops its depth.
        return Camera.main.WorldToScreenPoint(g.transform.position);
    }

    /// <summary>The screen as text: board, tray, texts, panels, buttons, other values a player follows, and the
    /// sounds, meson labels, URLs and log lines since the last screen.</summary>
    public static string Screen() {
        StringBuilder s = new StringBuilder();
        List<GameObject> all = All();
        // The header holds the scene name and game time, then the PAUSED and processing flags when
        // they are set.
        s.AppendLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==  t=" + F(Time.time) + "s" +
            (PauseMenu.GameIsPaused ? "  PAUSED" : "") + (QuarkManager.qm != null && QuarkManager.qm.processing ? "  processing" : ""));
        Board(s, all);
        // Sorted by antiIndex and written as index:colour/flavour@x, where x is the root's world
        // x.
        Line(s, "tray", "  ", Antis().OrderBy(a => a.antiIndex).Select(a => a.antiIndex + ":" + a.colorName + "/" + a.flavor + "@" + F(a.transform.parent.position.x)));
        // Only enabled Text components with non-empty text are listed; line breaks print as " / "
        // so the section stays on one line.
        s.AppendLine("texts: " + string.Join(" | ", all.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != "")
            .Select(t => t.name + ": " + t.text.Replace("\n", " / "))));
        // Panels from Scenes.Panels that are active in the hierarchy, with their anchored position
        // when it is not the origin, followed by every tutorial canvas by name.
        s.AppendLine("panels: " + string.Join(", ", Scenes.Panels.Where(p => p != null && p.activeInHierarchy).Select(p => {
            Vector2 at = p.GetComponent<RectTransform>().anchoredPosition;
            return p.name + (at == Vector2.zero ? "" : "@" + F(at.x) + "," + F(at.y));
        }).Concat(all.Where(g => g.name.StartsWith("TutorialLevel") && g.GetComponent<Canvas>() != null).Select(g => g.name))));
        // A trailing # marks a button that is not interactable, which the button command refuses.
        Line(s, "buttons (# locked)", ", ", all.Select(g => g.GetComponent<Button>()).Where(b => b != null).Select(b => b.name + (b.interactable ? "" : "#")));
        Extras(s, all);
        Line(s, "sounds", ", ", sounds);
        Line(s, "labels", ", ", labels);
        sounds.Clear();
        labels.Clear();
        // Clamping keeps Skip from passing over new URLs when the list has grown shorter since the
        // last mark.
        urlMark = Math.Min(urlMark, Application.openedURLs.Count);
        Line(s, "opened", ", ", Application.openedURLs.Skip(urlMark));
        urlMark = Application.openedURLs.Count;
        Log(s);
        if (Application.quitRequested) {
            s.AppendLine("QUIT requested");
        }
        // TrimEnd drops the newline after the last section.
        return s.ToString().TrimEnd();
    }

    /// <summary>
    /// A title with nothing to show is left out of the screen.
    /// </summary>
    static void Line(StringBuilder s, string title, string separator, IEnumerable<string> items) {
        if (items.Any()) {
            s.AppendLine(title + ": " + string.Join(separator, items));
        }
    }

    /// <summary>Rows r 0..5, columns q 0..5; each tile: colour letter, flavour letter (. none), spin + or -
    /// (. none), then # when its collider is off. Tiles outside the grid are listed after it.</summary>
    static void Board(StringBuilder s, List<GameObject> all) {
        Dictionary<(int, int), string> cells = new Dictionary<(int, int), string>();
        List<string> extra = new List<string>();
        foreach (GameObject g in all) {
            if (!(TileInfo(g) is var t) || !t.HasValue) {
                continue;
            }
            var (q, r, color, flavor, spin) = t.Value;
            Collider2D col = g.GetComponent<Collider2D>();
            // Four characters per cell: a red Quark with flavour "up", spin 0.5 and its collider
            // on gives "Ru+ ". The colour is upper-cased, the flavour keeps its case, and spin 0
            // gives ".".
            string cell = color.Substring(0, 1).ToUpper() + (flavor == "" ? "." : flavor.Substring(0, 1)) +
                (spin > 0 ? "+" : spin < 0 ? "-" : ".") + (col != null && !col.enabled ? "#" : " ");
            // The first tile at an in-grid slot takes the cell. Any later tile at that slot, and
            // any slot outside 0..5, is listed off-grid with its trailing blank trimmed, such as
            // "(6,0)Bd-".
            if (q >= 0 && q < 6 && r >= 0 && r < 6 && !cells.ContainsKey((q, r))) {
                cells[(q, r)] = cell;
            } else {
                extra.Add("(" + q + "," + r + ")" + cell.Trim());
            }
        }
        // A scene with no tiles prints no board section.
        if (cells.Count + extra.Count == 0) {
            return;
        }
        s.AppendLine("board  q:0    1    2    3    4    5");
        for (int r = 0; r < 6; r++) {
            // Each cell is four characters plus a space, matching the header's five-character
            // column steps; an empty cell is four spaces.
            s.AppendLine(" r" + r + "   " + string.Concat(Enumerable.Range(0, 6).Select(q => (cells.TryGetValue((q, r), out string c) ? c : "    ") + " ")));
        }
        Line(s, "off-grid", " ", extra);
    }

    /// <summary>Values beyond the board: volumes and sliders, ArrowColor tints, scroll and level stars, star
    /// thresholds, mode buttons, safe area, the Candy Board's pivots, marks and links, the New Quark Board's picks.</summary>
    static void Extras(StringBuilder s, List<GameObject> all) {
        // The volume line is always printed, even when there is no audio source or slider.
        s.AppendLine("volume: " + string.Join(" ", all.Where(g => g.GetComponent<AudioSource>() != null).Select(g => g.name + "=" + F(g.GetComponent<AudioSource>().volume))) +
            string.Concat(all.Where(g => g.GetComponent<Slider>() != null).Select(g => "  " + g.name + " value=" + F(g.GetComponent<Slider>().value))));
        // Each colour name with the colours its sprites show; "!" when one differs from its parent tile's colour.
        Line(s, "tints", " | ", all.Select(g => g.GetComponent<ArrowColor>()).Where(a => a != null).GroupBy(a => a.colorName).Select(grp => grp.Key + " " +
            string.Join("/", grp.Select(a => Rgb(a.GetComponent<SpriteRenderer>().color)).Distinct()) +
            (grp.Any(a => a.GetComponentInParent<Quark>() is Quark q && q.colorName != a.colorName) ? "!" : "")));
        ScrollRect scroll = UnityEngine.Object.FindObjectOfType<ScrollRect>();
        if (scroll != null) {
            // A level's stars are the active ones among star1..star3. Levels with none are left
            // out, and "none" is printed when no level has any.
            List<string> stars = all.Select(g => g.GetComponent<LevelSelectStar>()).Where(l => l != null)
                .Select(l => (l.level, n: new[] { l.star1, l.star2, l.star3 }.Count(x => x.activeSelf))).Where(x => x.n > 0).Select(x => x.level + "=" + x.n).ToList();
            s.AppendLine("scroll: " + F(scroll.verticalNormalizedPosition) + "  level stars: " + (stars.Count > 0 ? string.Join(" ", stars) : "none"));
        }
        if (StarManager.sm != null) {
            s.AppendLine("star scores: " + F(StarManager.sm.starScore1) + " / " + F(StarManager.sm.starScore2) + " / " + F(StarManager.sm.starScore3));
        }
        if (ModeSelector.ms != null) {
            s.AppendLine("mode: " + ModeSelector.ms.mode + "  (Select " + Rgb(ModeSelector.ms.selectButton.color) + ", Swap " + Rgb(ModeSelector.ms.swapButton.color) + ")");
        }
        GameObject safe = all.FirstOrDefault(g => g.name == "Safe Area");
        if (safe != null) {
            RectTransform rt = safe.GetComponent<RectTransform>();
            s.AppendLine("safe area: scale " + F(rt.localScale.x) + "  anchors x " + F(rt.anchorMin.x) + ".." + F(rt.anchorMax.x));
        }
        CandyManager cm = CandyManager.cm;
        if (cm != null && cm.refillList != null) {
            // Index i maps to q = i % 6 and r = i / 6: i = 13 gives (1, 2).
            IEnumerable<(int q, int r)> cells = Enumerable.Range(0, 36).Select(i => (i % 6, i / 6));
            s.AppendLine("pivots: " + all.Count(g => g.name == "Pivot") + "  marked: " +
                string.Join(" ", cells.Where(c => cm.refillList[c.q].candies[c.r] != null).Select(c => c.q + "," + c.r).DefaultIfEmpty("none")));
            // Per tile (q across, rows r apart): the neighbours and checks that are not null.
            s.AppendLine("neighbours/checks: " + string.Join(" | ", Enumerable.Range(0, 6).Select(r => string.Join(",", Enumerable.Range(0, 6).Select(q =>
                cm.candyLists[q].candies[r] != null && cm.candyLists[q].candies[r].GetComponent<Candy>() is Candy c && c.neighbors != null
                    ? c.neighbors.Count(n => n != null) + "/" + c.checksList.Count(x => x != null) : "?")))));
        }
        // Null entries in toCheck are skipped; "none" is printed when nothing is picked.
        if (NewQuarkManager.qm != null && NewQuarkManager.qm.toCheck != null) {
            s.AppendLine("picked: " + string.Join(" ", NewQuarkManager.qm.toCheck.Where(g => g != null).Select(g => g.GetComponent<NewQuark>())
                .Select(n => n.q + "," + n.r).DefaultIfEmpty("none")));
        }
    }

    /// <summary>The log lines since the last screen, first lines only, repeats counted.</summary>
    static void Log(StringBuilder s) {
        logMark = Math.Min(logMark, Host.Log.Count);
        List<string> lines = new List<string>();
        string last = null;
        int times = 0;
        // Each entry contributes its first line, trimmed. The appended null flushes the last run:
        // "a", "a", "b" gives "a x2 | b". With no new entries the null equals the initial last, so
        // nothing is added.
        foreach (string line in Host.Log.Skip(logMark).Select(l => l.Split('\n')[0].Trim()).Append(null)) {
            if (line == last) {
                times++;
                continue;
            }
            if (last != null) {
                lines.Add(last + (times > 1 ? " x" + times : ""));
            }
            last = line;
            times = 1;
        }
        // Moving the mark to the end means each log line is shown on one screen only.
        logMark = Host.Log.Count;
        Line(s, "log", " | ", lines);
    }

    static string Rgb(Color c) {
        // Each channel in 0..1 goes through F: a grey of 113/255 on every channel prints
        // "0.44,0.44,0.44".
        return F(c.r) + "," + F(c.g) + "," + F(c.b);
    }

    static string F(float f) {
        // At most two decimals, trailing zeros dropped and always a point: 1.5 gives "1.5", 2
        // gives "2", and 0.443 gives "0.44".
        return f.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
