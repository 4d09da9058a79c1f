using UnityEngine;

/// <summary>
/// The colour rule of the two prototype boards. The first instance becomes the static rm.
/// </summary>
public class RuleManager : MonoBehaviour {

    public static RuleManager rm;

    private void Awake() {
        if (rm == null) {
            rm = GetComponent<RuleManager>();
        }
    }

    /// <summary>
    /// True for exactly one red, one green and one blue, read from each object's Candy or, without
    /// one, its NewQuark.
    /// </summary>
    public bool CheckAll(GameObject a, GameObject b, GameObject c) {
        int red = 0;
        int green = 0;
        int blue = 0;
        foreach (GameObject g in new GameObject[] { a, b, c }) {
            string color = (g.GetComponent<Candy>() != null) ? g.GetComponent<Candy>().colorName : g.GetComponent<NewQuark>().colorName;
            if (color == "red") {
                red++;
            } else if (color == "green") {
                green++;
            } else if (color == "blue") {
                blue++;
            }
        }
        return red == 1 && green == 1 && blue == 1;
    }
}
