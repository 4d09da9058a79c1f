/*
 * Tints the attached SpriteRenderer according to an eColor. The colour is read from a Quark among
 * its parents if there is one; otherwise it comes from the AntiQuark under its parent, and that
 * case is tinted once in Start. Arrows flagged isParented are recoloured every frame from the
 * parent Quark.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowColor : MonoBehaviour
{
    public bool isParented;
    Color red;
    Color blue;
    Color green;
    Color antired;
    Color antiblue;
    Color antigreen;

    public eColor colorName;

    private GameObject parent;

    private SpriteRenderer Sr;

    // Start is called before the first frame update
    void Start()
    {
        // ChangeColor writes through Sr, which is assigned only here. A call before Start
        // therefore reaches a null renderer.
        Sr = this.GetComponent<SpriteRenderer>();
        red = new Color(1, 0.57254905f, 0.57254905f, 1);
        blue = new Color(0.37254903f, 0.77254903f, 1, 1);
        green = new Color(0.60784316f, 1, 0.6156863f, 1);
        antired = new Color(0.45882353f, 0.9411765f, 0.8666667f, 1f);
        antiblue = new Color(255, 255, 0);
        antigreen = new Color(0.9764706f, 0.69803923f, 255, 1);

        // An arrow under a quark is not tinted here. It takes its colour only through Update when
        // isParented is set.
        if (this.GetComponentInParent<Quark>())
        {
            colorName = GetComponentInParent<Quark>().colorName;
        }
        else
        {
            parent = transform.parent.gameObject;
            colorName = parent.GetComponentInChildren<AntiQuark>().colorName;
            ChangeColor(colorName);
        }

    }

    /// <summary>
    /// Rebuilds the colour values on every call, so it works even if Start has not filled them. A
    /// hue missing from the switch leaves the sprite's colour unchanged.
    /// </summary>
    public void ChangeColor(eColor hue)
    {
        red = new Color(1, 0.57254905f, 0.57254905f, 1);
        blue = new Color(0.37254903f, 0.77254903f, 1, 1);
        green = new Color(0.60784316f, 1, 0.6156863f, 1);
        antired = new Color(0.45882353f, 0.9411765f, 0.8666667f, 1f);
        antiblue = new Color(255, 255, 0);
        antigreen = new Color(0.9764706f, 0.69803923f, 255, 1);

        switch (hue)
        {
            case eColor.red: Sr.color = red; break;
            case eColor.blue: Sr.color = blue; break;
            case eColor.green: Sr.color = green; break;
            case eColor.antired: Sr.color = antired; break;
            case eColor.antiblue: Sr.color = antiblue; break;
            case eColor.antigreen: Sr.color = antigreen; break;
        }

    }
    // Update is called once per frame
    void Update()
    {
        
        // Needs a Quark among the parents every frame. Recolouring each frame follows any change
        // to that quark's colour.
        if(isParented){
            colorName = GetComponentInParent<Quark>().colorName;
            ChangeColor(colorName);
        }
        
    }
}
