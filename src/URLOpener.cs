/*
 * Slides this RectTransform from its starting anchored position to zero and back over 0.25 s on
 * request, and passes a given URL to Application.OpenURL.
 */
using UnityEngine;

// Let the player open an URL by clicking on it
public class URLOpener : MonoBehaviour
{
    private RectTransform rect;

    private Vector2 outPosition;
    private readonly Vector2 inPosition = Vector2.zero;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        // Captured at Start, so DoubleCheckCanceled returns the panel to wherever the scene placed
        // it.
        outPosition = rect.anchoredPosition;
    }

    public void DoubleCheck()
    {
        StartCoroutine(UISlide.SlideUI(.25f, outPosition, inPosition, rect));
    }

    public void DoubleCheckCanceled()
    {
        StartCoroutine(UISlide.SlideUI(.25f, inPosition, outPosition, rect));
    }

    public void OpenURL (string physicsURL)
    {
        Application.OpenURL (physicsURL);
    }
}
