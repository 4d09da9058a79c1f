using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A label that names the meson an anti-quark made; it rises, then removes itself.
/// </summary>
public class FloatingText : MonoBehaviour {

    public Text displayText;

    /// <summary>
    /// Raises displayText 100 units over duration seconds, then destroys this object.
    /// </summary>
    public IEnumerator MoveToThenDestroy(float duration) {
        RectTransform rect = displayText.GetComponent<RectTransform>();
        Vector2 start = rect.anchoredPosition;
        Vector2 end = new Vector2(start.x, start.y + 100f);
        float timer = 0;
        while (timer < duration) {
            rect.anchoredPosition = Vector2.Lerp(start, end, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }
        rect.anchoredPosition = end;
        Destroy(gameObject);
    }
}
