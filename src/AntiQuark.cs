/*
 * Handles a draggable antiquark piece that pairs with a board quark of the matching color. While
 * the piece is dragged, Update calls ActivatePreview each frame. The preview rewrites the
 * highlight flag on every quark in QuarkManager.qm.quarks according to the colour of the piece and
 * the quark it touches. When the mouse button is up, every quark's flag is cleared. On a drop,
 * calling Activate checks the first contact. A matching hex queues the pair for the meson
 * animation and queues the hex's whole row for emptying. It also hides the piece, shifts the
 * remaining pieces along and spawns a floating label naming the formed particle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AntiQuark : MonoBehaviour
{

    /// <summary>
    /// Anti colour set on the prefab. Start derives matchingColor from it.
    /// </summary>
    public eColor colorName;

    public eFlavor flavor;

    /// <summary>
    /// Colour of the board quark this piece pairs with. A colorName other than the three anti
    /// colours leaves it at the enum's default value.
    /// </summary>
    [HideInInspector]
    public eColor matchingColor;

    public GameObject floatingText;

    private bool used = false;

    /// <summary>
    /// Slot of this piece among the anti pieces. Activate shifts slot indices when a piece is used.
    /// </summary>
    [HideInInspector]
    public int antiIndex;

    private void Start()
    {
        if (colorName == eColor.antired) { matchingColor = eColor.red; }
        else if (colorName == eColor.antigreen) { matchingColor = eColor.green; }
        else if (colorName == eColor.antiblue) { matchingColor = eColor.blue; }

        // Needs the parent to have at least two children. The second child is placed 0.95 above
        // the parent's origin.
        transform.parent.GetChild(1).localPosition = new Vector3(0f, 0.95f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (used && !QuarkManager.qm.processing && !PauseMenu.GameIsPaused)
        {
        }

        // Re-evaluated every frame of the drag, so the highlights follow the piece as it moves
        // over the board.
        if (GetComponentInParent<DragAndDrop>().dragging)
        {
            ActivatePreview();
        }

        // Runs after the preview within the same frame. Releasing the button therefore clears all
        // flags, whichever AntiQuark instance runs it.
        if (!Input.GetMouseButton(0))
        {
            foreach (GameObject quark in QuarkManager.qm.quarks)
            {
                quark.GetComponent<Quark>().highlight = false;
            }
        }

    }


    /// <summary>
    /// Returns true only when the collider touches something on any layer and the first reported
    /// contact is a Hex whose Quark colour equals matchingColor. The one-element array limits the
    /// check to that first contact.
    /// </summary>
    public bool Activate()
    {
        Collider2D[] overlaps = new Collider2D[1];

        if (GetComponent<CircleCollider2D>().IsTouchingLayers())
        {
            GetComponent<CircleCollider2D>().GetContacts(overlaps);

            // The tag is tested first, so GetComponent<Quark> is called only on Hex objects.
            if (overlaps[0] != null && overlaps[0].tag == "Hex" && matchingColor == overlaps[0].GetComponent<Quark>().colorName)
            {
                // Both the whole piece, which is the parent object, and the hex it paired with go
                // into the animation queue.
                QuarkManager.qm.quarksToApplyMesonAnimation.Add(transform.parent.gameObject);
                QuarkManager.qm.quarksToApplyMesonAnimation.Add(overlaps[0].gameObject);
                PowerOne(overlaps);
                GetComponent<SpriteRenderer>().enabled = false;
                QuarkManager.qm.antiCount--;
                // Closes the gap left by the used slot. Slot 2 moves nothing. For other slots,
                // each piece whose index is neither 0 nor the used index gets 0.845 added to x and
                // its index lowered by one. For example, using slot 0 while pieces sit at 1 and 2
                // moves both, and they become 0 and 1.
                List<GameObject> antis = new List<GameObject>(GameObject.FindGameObjectsWithTag("AntiHex"));
                antis.Remove(gameObject);
                if (antiIndex != 2)
                {
                    foreach (GameObject anti in antis)
                    {
                        if (anti.GetComponentInChildren<AntiQuark>().antiIndex != 0 && anti.GetComponentInChildren<AntiQuark>().antiIndex != antiIndex)
                        {
                            anti.GetComponent<DragAndDrop>().x += .845f;
                            anti.GetComponentInChildren<AntiQuark>().antiIndex--;
                            anti.GetComponent<DragAndDrop>().SetPosition();
                        }
                    }
                }

                SpawnText(overlaps[0].GetComponent<Quark>());

                used = true;
                return true;
            }
            else
            {
                // The piece touches something, but it is not a Hex of the matching colour, so
                // nothing is queued.
                Debug.Log("my guy?");
                return false;
            }
        }
        return false;
        
    }

    /// <summary>
    /// First sets every quark's flag to true. While GameManager reports a drag, the quarks of the
    /// matching colour are then set to false. If the first contact is a matching hex, every flag is
    /// set to true again and only that hex's row is set to false. Any other contact restores the
    /// colour-based pattern. With no contact, the colour-based pattern from the first part stays.
    /// </summary>
    public void ActivatePreview()
    {
        foreach (GameObject quark in QuarkManager.qm.quarks)
        {
            quark.GetComponent<Quark>().highlight = true;
        }
        if (GameManager.gm.dragging)
        {
            foreach (GameObject quark in QuarkManager.qm.quarks)
            {
                if (quark.GetComponent<Quark>().colorName == matchingColor)
                {
                    quark.GetComponent<Quark>().highlight = false;
                }
            }
                
        }

        Collider2D[] overlaps = new Collider2D[1];

        if (GetComponent<CircleCollider2D>().IsTouchingLayers())
        {
            GetComponent<CircleCollider2D>().GetContacts(overlaps);

            if (overlaps[0] != null && overlaps[0].tag == "Hex" && matchingColor == overlaps[0].GetComponent<Quark>().colorName)
            {
                foreach (GameObject quark in QuarkManager.qm.quarks)
                {
                    quark.GetComponent<Quark>().highlight = true;
                }
                PowerOnePreview(overlaps);
            }
            else if (overlaps[0] != null)
            {
                foreach (GameObject quark in QuarkManager.qm.quarks)
                {
                    quark.GetComponent<Quark>().highlight = true;
                }
                foreach (GameObject quark in QuarkManager.qm.quarks)
                {
                    if (quark.GetComponent<Quark>().colorName == matchingColor)
                    {
                        quark.GetComponent<Quark>().highlight = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues every quark sharing the contacted hex's r value, including the hex itself, and raises
    /// mesonRemoval. The queued work is left for QuarkManager.
    /// </summary>
    private void PowerOne(Collider2D[] colliders)
    {
        QuarkManager.qm.mesonRemoval = true;
        List<GameObject> matchingRows = QuarkManager.qm.quarks.FindAll(x => x.GetComponent<Quark>().r == colliders[0].gameObject.GetComponent<Quark>().r);
        foreach (GameObject row in matchingRows)
        {
            QuarkManager.qm.quarksToEmpty.Add(row);
        }
    }

    /// <summary>
    /// Selects the same row as PowerOne, so the preview marks exactly the quarks a drop would
    /// queue.
    /// </summary>
    private void PowerOnePreview(Collider2D[] colliders)
    {
        List<GameObject> matchingRows = QuarkManager.qm.quarks.FindAll(x => x.GetComponent<Quark>().r == colliders[0].gameObject.GetComponent<Quark>().r);
        foreach (GameObject row in matchingRows)
        {
            row.GetComponent<Quark>().highlight = false;
        }
    }

    /// <summary>
    /// Builds a label from the prefab. The outer switch is this piece's flavour and the inner one
    /// is the quark's flavour. displayText gets the main symbol. The first grandchild of child 0
    /// gets "+", "-" or "0", and the second grandchild gets a letter for some pairs. For example, a
    /// strange piece on a charm quark gives "D", "+" and "s". Order matters: up on down gives "-",
    /// while down on up gives "+". Pairs left out of the switch keep the prefab's text.
    /// </summary>
    private void SpawnText(Quark quark)
        {
            GameObject temp;
            temp = Instantiate(floatingText);
            Text text = temp.GetComponent<FloatingText>().displayText;
            Debug.Log(quark.flavor.ToString() + flavor.ToString());

            switch (flavor)
            {
                case eFlavor.up:
                    switch (quark.flavor)
                    {
                        case eFlavor.up:
                            text.text = "π";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.down:
                            text.text = "π";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            break;
                        case eFlavor.strange:
                            text.text = "K";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            break;
                        case eFlavor.charm:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.bottom:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            break;
                    }
                    break;
                case eFlavor.down:
                    switch (quark.flavor)
                    {
                        case eFlavor.up:
                            text.text = "π";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            break;
                        case eFlavor.down:
                            text.text = "π";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.strange:
                            text.text = "K";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.charm:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            break;
                        case eFlavor.bottom:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                    }
                    break;
                case eFlavor.strange:
                    switch (quark.flavor)
                    {
                        case eFlavor.up:
                            text.text = "K";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            break;
                        case eFlavor.down:
                            text.text = "K";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.strange:
                            text.text = "ϕ";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.charm:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "s";
                            break;
                        case eFlavor.bottom:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "s";
                            break;
                    }
                    break;
                case eFlavor.charm:
                    switch (quark.flavor)
                    {
                        case eFlavor.up:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.down:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            break;
                        case eFlavor.strange:
                            text.text = "D";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "s";
                            break;
                        case eFlavor.charm:
                            text.text = "η";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "c";
                            break;
                        case eFlavor.bottom:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "-";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "c";
                            break;
                    }
                    break;
                case eFlavor.bottom:
                    switch (quark.flavor)
                    {
                        case eFlavor.up:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            break;
                        case eFlavor.down:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            break;
                        case eFlavor.strange:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "0";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "s";
                            break;
                        case eFlavor.charm:
                            text.text = "B";
                            temp.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = "+";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "c";
                            break;
                        case eFlavor.bottom:
                            text.text = "η";
                            temp.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "b";
                            break;
                    }
                    break;
            }
            // Viewport coordinates run from 0 to 1 across the camera view, so a piece at screen
            // center gives (0.5, 0.5). Using the same value for both anchors pins the text to that
            // fraction of its parent rect.
            Vector2 position = Camera.main.WorldToViewportPoint(transform.position);
            text.GetComponent<RectTransform>().anchorMin = position;
            text.GetComponent<RectTransform>().anchorMax = position;
            // The coroutine runs on this component, so it stops if this object is deactivated or
            // destroyed. Hiding the sprite above does not stop it.
            StartCoroutine(temp.GetComponent<FloatingText>().MoveToThenDestroy(.55f));
        }
}
