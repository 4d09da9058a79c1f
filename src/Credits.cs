/*
 * Scrolls the credits RectTransforms upward by a fixed step in each physics tick while not
 * finished. Reset puts them back at the start, restores the first component's height and restores
 * the normal speed.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    public float scrollAmountPerFrame = 10f;
    public float maxHeight = 250f;
    public float contentHeight = 2250f;
    public float alignmentOffset = 2f;

    public RectTransform[] creditsComponents;

    private float originalHeight;
    private float originalContentHeight;

    private float normalSpeed;
    private float fastSpeed;

    private float timer;
    private bool finished = false;

    void Start()
    {
        originalHeight = creditsComponents[0].anchoredPosition.y;
        // Reset restores this height on the first component.
        originalContentHeight = creditsComponents[0].sizeDelta.y;

        normalSpeed = scrollAmountPerFrame;
        // Twice the speed given in the inspector.
        fastSpeed = scrollAmountPerFrame * 2f;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The step is applied per physics tick, so at Unity's default 0.02 s timestep, 10 units per
    /// tick moves 500 units per second.
    /// </summary>
    void FixedUpdate()
    {
        if (!finished)
        {
            foreach (RectTransform text in creditsComponents)
            {
                text.anchoredPosition += Vector2.up * scrollAmountPerFrame;
            }
        }

    }

    /// <summary>
    /// Each component returns to y = 0, offset horizontally by alignmentOffset.
    /// </summary>
    public void Reset()
    {
        foreach (RectTransform text in creditsComponents)
        {
            text.anchoredPosition = new Vector2(alignmentOffset, 0);
            creditsComponents[0].sizeDelta = new Vector2(0f, originalContentHeight);
        }

        finished = false;

        scrollAmountPerFrame = normalSpeed;
    }
}
