using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Types a message into a Text one character per frame.
/// </summary>
public static class TextScroll {

    /// <summary>
    /// The message is taken before the Text is cleared, so a caller may pass the Text's own text.
    /// </summary>
    public static IEnumerator ScrollText(Text text, string message) {
        string full = message;
        text.text = "";
        foreach (char c in full) {
            text.text += c;
            yield return null;
        }
    }
}
