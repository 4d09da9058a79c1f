using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves every existing canvas child into an instantiated safeArea object and scales that object to
/// the screen's safe area.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class CanvasSafeAreaScaler : MonoBehaviour
{
    public GameObject safeArea;

    private Canvas canvas;
    private RectTransform rectTransform;

    private RectTransform safeAreaTransform;



    private void Awake()
    {
        canvas = GetComponent<Canvas>();
        rectTransform = GetComponent<RectTransform>();
    }

    private void Start()
    {
        // Children are collected before Instantiate so the new safe-area object is not reparented
        // into itself.
        List<Transform> children = GetAllChildren();
        
        GameObject temp = Instantiate(safeArea, transform);
        safeAreaTransform = temp.GetComponent<RectTransform>();

        foreach (Transform child in children) 
        {
            child.SetParent(safeAreaTransform);
        }


        ApplySafeArea();
    }

    private List<Transform> GetAllChildren() 
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform) 
        {
            Debug.Log(child.name);
            children.Add(child);
        }
        return children;
    }

    private void ApplySafeArea()
    {
        if (safeAreaTransform == null)
            return;
        Vector2 viewportSize = Screen.safeArea.size;

        // The uniform scale is the safe-area height over the canvas pixel height. For example,
        // 2200 / 2400 ≈ 0.917.
        float yRatio = viewportSize.y / canvas.pixelRect.height;

        safeAreaTransform.localScale = new Vector3(yRatio, yRatio, 1);

 
        // The anchors are widened symmetrically to make up the lost width, each side by half of it
        // at the unscaled size. For example, a canvas 1000 wide with a 1000-wide rect at scale 0.9
        // gives diff 100 and ratio about 1.056, so the anchors run about −0.056 to 1.056 and the
        // scaled rect is 1000 wide again.
        float widthDiff = (canvas.GetComponent<RectTransform>().rect.width - (safeAreaTransform.rect.width * safeAreaTransform.localScale.x));
        float ratio = ((canvas.GetComponent<RectTransform>().rect.width + widthDiff / (2 * safeAreaTransform.localScale.x)) / canvas.GetComponent<RectTransform>().rect.width);


        Debug.Log("Width Difference: " + widthDiff);

        safeAreaTransform.anchorMin = new Vector2(1 - ratio, 0);
        safeAreaTransform.anchorMax = new Vector2(ratio, 1);
    }
}
