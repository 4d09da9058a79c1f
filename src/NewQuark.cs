/*
 * A tile for the click-to-select board: it holds its attributes and slot, places itself with the
 * same hex layout as Candy, and on a click adds itself to NewQuarkManager.qm.toCheck.
 */
using UnityEngine;

public class NewQuark : MonoBehaviour
{
    [Header("Attributes")]
    public string colorName;
    public float spin;
    public string flavor;

    [Header("Hex Coordinates")]
    //q is hex x coordinate
    //r is hex y coordinate
    public int q;
    public int r;

    [Header("Transform Coordinates")]
    //x is transform x position
    //y is transform y position
    private float x;
    private float y;

    public bool quarkChecked;

    // Start is called before the first frame update
    void Start()
    {
        SetPosition();
        Debug.Log("Started");
    }

    private void OnMouseDown()
    {
        // Clicks fill slots 0, 1 and 2 in order. The third click also runs checkQuarks, which
        // leaves an empty toCheck for the next selection.
        if (NewQuarkManager.qm.toCheck[0] == null)
            NewQuarkManager.qm.toCheck[0] = this.gameObject;
        else if (NewQuarkManager.qm.toCheck[1] == null)
            NewQuarkManager.qm.toCheck[1] = this.gameObject;
        else
        {
            NewQuarkManager.qm.toCheck[2] = this.gameObject;
            NewQuarkManager.qm.checkQuarks();
        }
    }

    

    public void SetPosition()
    {

        // Same layout as Candy.setPosition, so the negative r given by NewQuarkManager.Refill
        // lands above the board.
        if (q % 2 == 0)
        {
            y = -r * (0.866f);
        }
        else
        {
            y = (-r + 0.5f) * (0.866f);
        }

        x = q * 0.75f;
        transform.position = new Vector2(x, y);
    }
}
