using UnityEngine;

/// <summary>
/// An info panel about one objective. Its button toggles it: it slides to the centre and back to
/// the place it had at Start, like URLOpener.
/// </summary>
public class ShowInfo : MonoBehaviour {

    public bool showing;

    private RectTransform rect;
    private Vector2 outPosition;
    private readonly Vector2 inPosition = Vector2.zero;

    private void Start() {
        rect = GetComponent<RectTransform>();
        outPosition = rect.anchoredPosition;
    }

    public void ToggleInfo() {
        showing = !showing;
        if (showing) {
            StartCoroutine(UISlide.SlideUI(.25f, outPosition, inPosition, rect));
        } else {
            StartCoroutine(UISlide.SlideUI(.25f, inPosition, outPosition, rect));
        }
    }
}
