using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The host example: loads a scene, prints the screen, then carries out one command a line from
/// standard input until its end or "quit".
/// </summary>
public static class Program {

    public static int Main(string[] args) {
        // The scripts match spins as text ("0.5"), written with the invariant culture as in the engine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        List<string> words = new List<string>();
        int? seed = null;
        for (int i = 0; i < args.Length; i++) {
            if (args[i] == "--seed" && i + 1 < args.Length && int.TryParse(args[i + 1], out int n)) {
                seed = n;
                i++;
            } else if (args[i] == "--notch") {
                // A phone whose notch takes the top 200 pixels of the screen.
                Host.SetScreen(1080, 2400, new Rect(0, 0, 1080, 2200));
            } else {
                words.Add(args[i]);
            }
        }
        string scene = words.Count > 0 ? string.Join(" ", words) : "Main Menu";
        if (!Scenes.Has(scene)) {
            Console.WriteLine("no scene named \"" + scene + "\"");
            return 1;
        }

        Console.WriteLine(Game.Load(scene, seed));
        string line;
        while ((line = Console.ReadLine()) != null) {
            line = line.Trim();
            if (line.Length == 0) {
                continue;
            }
            if (line == "quit") {
                break;
            }
            Console.WriteLine("> " + line);
            Console.WriteLine(Game.Run(line));
            if (Application.quitRequested) {
                break;
            }
        }
        return 0;
    }
}
