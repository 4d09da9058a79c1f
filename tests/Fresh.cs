using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts each test from a fresh engine and the game's statics as a new run has them, then loads
/// the scene with play/'s own scene code.
/// </summary>
static class Fresh {
    public static string Load(string scene, int? seed = null) {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        PauseMenu.GameIsPaused = false;
        MainMenuManager.fromLevel = "regular";
        return Game.Load(scene, seed);
    }
}
