using UnityEngine;

/// <summary>
/// Saved settings and progress over PlayerPrefs: volumes 0 to 100 (100 when unsaved), the best
/// stars of each level (keyed "0004" and so on) and the next level to win.
/// </summary>
public static class Saver {

    public static int GetMusicVolume() {
        return PlayerPrefs.HasKey("MusicVolume") ? PlayerPrefs.GetInt("MusicVolume") : 100;
    }

    public static void SetMusicVolume(int volume) {
        PlayerPrefs.SetInt("MusicVolume", volume);
        PlayerPrefs.Save();
    }

    public static int GetSfxVolume() {
        return PlayerPrefs.HasKey("SfxVolume") ? PlayerPrefs.GetInt("SfxVolume") : 100;
    }

    public static void SetSfxVolume(int volume) {
        PlayerPrefs.SetInt("SfxVolume", volume);
        PlayerPrefs.Save();
    }

    public static int GetStarsForLevel(string level) {
        return PlayerPrefs.HasKey("Stars" + level) ? PlayerPrefs.GetInt("Stars" + level) : 0;
    }

    /// <summary>
    /// Keeps the best count: fewer stars than already saved change nothing.
    /// </summary>
    public static void SetStarsForLevel(string level, int stars) {
        if (stars > GetStarsForLevel(level)) {
            PlayerPrefs.SetInt("Stars" + level, stars);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The 1-based number of the first level not yet won; 1 on a fresh save.
    /// </summary>
    public static int GetNextLevel() {
        return PlayerPrefs.HasKey("NextLevel") ? PlayerPrefs.GetInt("NextLevel") : 1;
    }

    /// <summary>
    /// Only moves forward, so winning an earlier level again locks nothing.
    /// </summary>
    public static void SetNextLevel(int level) {
        if (level > GetNextLevel()) {
            PlayerPrefs.SetInt("NextLevel", level);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Level 1 and every level up to the next one are open. The key is "0004" style.
    /// </summary>
    public static bool IsLevelUnlocked(string level) {
        return int.Parse(level) <= GetNextLevel();
    }
}
