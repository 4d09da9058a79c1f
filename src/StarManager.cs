using UnityEngine;

/// <summary>
/// Star thresholds of the level. QuarkManager.Start sets starScore3 from the level and the other
/// two as percentages of it. The first instance becomes the static sm.
/// </summary>
public class StarManager : MonoBehaviour {

    public static StarManager sm;

    public float starScore1;
    public float starScore2;
    public float starScore3;

    public float starScore1Percent = 60;
    public float starScore2Percent = 80;

    private void Awake() {
        if (sm == null) {
            sm = GetComponent<StarManager>();
        }
    }

    /// <summary>
    /// 3, 2 or 1 for a score that reaches starScore3, 2 or 1; else 0.
    /// </summary>
    public int GetStars(int score) {
        if (score >= starScore3) {
            return 3;
        } else if (score >= starScore2) {
            return 2;
        } else if (score >= starScore1) {
            return 1;
        }
        return 0;
    }
}
