using UnityEngine;

/// <summary>
/// GameIsPaused is set by the tutorials while they talk; tile and anti-quark
/// input is ignored while it is true.
/// </summary>
public class PauseMenu : MonoBehaviour {
    public static bool GameIsPaused;
}
