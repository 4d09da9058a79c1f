/*
 * Represents one hex tile on a six-by-six board: it holds its colour, spin and flavour plus its
 * slot q, r, and turns that slot into a world position. On Start it reads
 * CandyManager.cm.candyLists to build two views of its surroundings: six single neighbours, and
 * six checks. Each check is two adjacent neighbours that form a triangle with this tile.
 * CheckNeigbors passes every triangle to RuleManager.rm.CheckAll and marks all three tiles of any
 * match in CandyManager.cm.refillList for the manager to clear. Tiles never change slot; the
 * manager moves colours between them with swap, and Fall only animates a one-row drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Candy : MonoBehaviour
{
    [Header("Attributes")]
    public string colorName;
    /// <summary>
    /// Copied along with colorName and flavor when swap moves a tile's contents down;
    /// CandyManager.refill resets it to 0 for a new top tile.
    /// </summary>
    public float spin;
    /// <summary>
    /// Read only by setFlavorSprite. Any value other than the six cases there, including the empty
    /// string refill assigns, leaves the flavour sprite unchanged.
    /// </summary>
    public string flavor;

    [Header("Hex Coordinates")]
    //q is hex x coordinate
    //r is hex y coordinate
    public int q;
    /// <summary>
    /// Both range from 0 to 5. Every lookup below bounds-checks against that range before it
    /// indexes the manager's 6 by 6 arrays.
    /// </summary>
    public int r;

    [Header("Transform Coordinates")]
    //x is transform x position
    //y is transform y position
    private float x;
    /// <summary>
    /// Written only by setPosition.
    /// </summary>
    private float y;

    [System.Serializable]
    public class Checks
    {
        /// <summary>
        /// Always two entries: the pair of neighbours that forms one triangle with this tile.
        /// </summary>
        public GameObject[] candies;

        public Checks()
        {
            candies = new GameObject[2];
        }
    }

    [Header("Neighbor Arrays")]
    //1 = up
    //2 = up-right
    //3 = down-right
    //4 = down
    //5 = down-left
    //6 = up-left
    public GameObject[] neighbors;
    /// <summary>
    /// Index i pairs neighbour i with neighbour i+1, wrapping from 5 back to 0. So checksList[0] is
    /// up plus up-right, and checksList[5] is up-left plus up. An entry becomes null when either of
    /// its cells lies off the board.
    /// </summary>
    public Checks[] checksList;
    /// <summary>
    /// Index 0 serves up and down, 1 charm, 2 strange, and 3 top and bottom.
    /// </summary>
    public Sprite[] flavorSprites;
    private SpriteRenderer flavorSprite;

    // Start is called before the first frame update
    void Start()
    {
        //initialize arrays
        neighbors = new GameObject[6];
        checksList = new Checks[6];
        for (int i = 0; i < 6; i++)
        {
            checksList[i] = new Checks();
        }

        //set flavor sprite
        flavorSprite = gameObject.GetComponentInChildren<SpriteRenderer>();
        setFlavorSprite();

        //set neighbors and checks
        setPosition();
        // The order matters. The arrays must exist before setChecks and setNeighbors write into
        // them, and both read CandyManager.cm.candyLists, so the manager must already have placed
        // every tile of the grid.
        setChecks();
        setNeighbors();
    }

    public void setFlavorSprite()
    {
        // Down and bottom reuse the up and top sprites, turned 180 degrees about z.
        switch (flavor)
        {
            case "up":
                flavorSprite.sprite = flavorSprites[0];
                break;
            case "down":
                flavorSprite.sprite = flavorSprites[0];
                flavorSprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
            case "charm":
                flavorSprite.sprite = flavorSprites[1];
                break;
            case "strange":
                flavorSprite.sprite = flavorSprites[2];
                break;
            case "top":
                flavorSprite.sprite = flavorSprites[3];
                break;
            case "bottom":
                flavorSprite.sprite = flavorSprites[3];
                flavorSprite.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
        }
    }

    //sets array of hex neighbors
    public void setNeighbors()
    {
        //1 = up
        //2 = up-right
        //3 = down-right
        //4 = down
        //5 = down-left
        //6 = up-left

        //reset neighbors
        for (int i = 0; i < 6; i++)
        {
            // Cleared first, so an off-board direction stays null rather than keeping a tile from
            // an earlier call.
            neighbors[i] = null;
        }

        // Odd columns sit half a row higher (see setPosition). So the diagonal neighbours of an
        // even column share its r or lie one row below, while those of an odd column share its r
        // or lie one row above. Example: even (2,3) has up-right (3,3) and down-right (3,4); odd
        // (3,3) has up-right (4,2) and down-right (4,3).
        if (q % 2 == 0)
        {
            //neighbor 1
            if (q >= 0 && q <= 5 && r - 1 >= 0 && r - 1 <= 5)
            {
                neighbors[0] = CandyManager.cm.candyLists[q].candies[r - 1];
            }

            //neighbor 2
            if (q + 1 >= 0 && q + 1 <= 5 && r >= 0 && r <= 5)
            {
                neighbors[1] = CandyManager.cm.candyLists[q + 1].candies[r];
            }

            //neighbor 3
            if (q + 1 >= 0 && q + 1 <= 5 && r + 1 >= 0 && r + 1 <= 5)
            {
                neighbors[2] = CandyManager.cm.candyLists[q + 1].candies[r + 1];
            }

            //neighbor 4
            if (q >= 0 && q <= 5 && r + 1 >= 0 && r + 1 <= 5)
            {
                neighbors[3] = CandyManager.cm.candyLists[q].candies[r + 1];
            }

            //neighbor 5
            if (q - 1 >= 0 && q - 1 <= 5 && r + 1 >= 0 && r + 1 <= 5)
            {
                neighbors[4] = CandyManager.cm.candyLists[q - 1].candies[r + 1];
            }

            //neighbor 6
            if (q - 1 >= 0 && q - 1 <= 5 && r >= 0 && r <= 5)
            {
                neighbors[5] = CandyManager.cm.candyLists[q - 1].candies[r];
            }

        }
        else
        {
            //neighbor 1
            if (q >= 0 && q <= 5 && r - 1 >= 0 && r - 1 <= 5)
            {
                neighbors[0] = CandyManager.cm.candyLists[q].candies[r - 1];
            }

            //neighbor 2
            if (q + 1 >= 0 && q + 1 <= 5 && r - 1 >= 0 && r - 1 <= 5)
            {
                neighbors[1] = CandyManager.cm.candyLists[q + 1].candies[r - 1];
            }

            //neighbor 3
            if (q + 1 >= 0 && q + 1 <= 5 && r >= 0 && r <= 5)
            {
                neighbors[2] = CandyManager.cm.candyLists[q + 1].candies[r];
            }

            //neighbor 4
            if (q >= 0 && q <= 5 && r + 1 >= 0 && r + 1 <= 5)
            {
                neighbors[3] = CandyManager.cm.candyLists[q].candies[r + 1];
            }

            //neighbor 5
            if (q - 1 >= 0 && q - 1 <= 5 && r >= 0 && r <= 5)
            {
                neighbors[4] = CandyManager.cm.candyLists[q - 1].candies[r];
            }

            //neighbor 6
            if (q - 1 >= 0 && q - 1 <= 5 && r - 1 >= 0 && r - 1 <= 5)
            {
                neighbors[5] = CandyManager.cm.candyLists[q - 1].candies[r - 1];
            }
        }
    }

    //sets game coordinates
    public void setPosition()
    {
        // The column step is 0.75 and the row step is 0.866, with larger r meaning lower y; odd
        // columns are raised half a row. Example: q=1, r=2 gives x=0.75, y=(-2+0.5)*0.866=-1.299,
        // while q=2, r=2 gives x=1.5, y=-1.732.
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

    //sets list of hex checks
    public void setChecks()
    {
        //resets checks
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                checksList[i].candies[j] = null;
            }
        }

        // Each neighbour found is written into two checks: as the second cell of one triangle and
        // the first cell of the next. So six lookups fill all twelve slots.
        int qNeighbor, rNeighbor;

        //check 12
        qNeighbor = q;
        rNeighbor = r - 1;
        if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
        {
            checksList[0].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            checksList[5].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
        }

        //check 45
        qNeighbor = q;
        rNeighbor = r + 1;
        if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
        {
            checksList[2].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            checksList[3].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
        }

        // Same parity rule as setNeighbors. Odd columns take their side neighbours from rows r-1
        // and r, and even columns from rows r and r+1.
        if (q % 2 == 1)
        {
            qNeighbor = q + 1;
            rNeighbor = r - 1;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[0].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[1].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q + 1;
            rNeighbor = r;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[1].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[2].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q - 1;
            rNeighbor = r;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[3].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[4].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q - 1;
            rNeighbor = r - 1;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[4].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[5].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }
        }
        else
        {
            qNeighbor = q + 1;
            rNeighbor = r;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[0].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[1].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q + 1;
            rNeighbor = r + 1;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[1].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[2].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q - 1;
            rNeighbor = r + 1;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[3].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[4].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }

            qNeighbor = q - 1;
            rNeighbor = r;
            if (qNeighbor >= 0 && qNeighbor <= 5 && rNeighbor >= 0 && rNeighbor <= 5)
            {
                checksList[4].candies[1] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
                checksList[5].candies[0] = CandyManager.cm.candyLists[qNeighbor].candies[rNeighbor];
            }
        }

        //check for checks that were out of the way points
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // The null test is needed because once j=0 has discarded a check, j=1 would index
                // into null. Example: the corner q=0, r=0 keeps only check 1 (up-right plus
                // down-right) and check 2 (down-right plus down).
                if (checksList[i] != null)
                {
                    if (checksList[i].candies[j] == null)
                    {
                        checksList[i] = null;
                    }
                }
            }
        }
    }

    //checks if candy is part of a match- if it is, Rule Manager will destroy the matched hexes
    public bool CheckNeigbors()
    {
        // All valid checks are tested, so a tile can join several triangles at once. Each match
        // records its tiles at their own q and r, so a tile shared by two matches still fills one
        // slot. Returns true if any check matched.
        bool matchFound = false;
        for (int i = 0; i < 6; i++)
        {
            //check needs to be valid
            if (checksList[i] != null)
            {
                //initialize candies
                Candy check1 = checksList[i].candies[0].GetComponent<Candy>();
                Candy check2 = checksList[i].candies[1].GetComponent<Candy>();

                //determine color combinations in three hexes compared to rules that imitate quarks behavior
                if (RuleManager.rm.CheckAll(gameObject, check1.gameObject, check2.gameObject))
                {
                    matchFound = true;
                    CandyManager.cm.refillList[q].candies[r] = gameObject;
                    CandyManager.cm.refillList[check1.q].candies[check1.r] = check1.gameObject;
                    CandyManager.cm.refillList[check2.q].candies[check2.r] = check2.gameObject;
                }
            }
        }
        return matchFound;
    }

    public IEnumerator Fall()
    {
        Vector2 old_pos = transform.position;
        // The target is one row step lower in world space; q and r are not changed.
        Vector2 new_pos = new Vector2(transform.position.x, transform.position.y - 0.866f);
        // The pause comes before any movement. The lerp then runs for 0.2 seconds on
        // Time.deltaTime, so its last step can stop just short of new_pos.
        yield return new WaitForSeconds(0.2f);
        float duration = 0.2f;
        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            transform.position = Vector3.Lerp(old_pos, new_pos, elapsedTime / duration);
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Snaps the tile to the world position of its own slot, which this coroutine never
        // changed.
        setPosition();
    }

    /// <summary>
    /// Copies attributes and tint from another tile. CandyManager.refill uses it to shift a
    /// column's contents down while the GameObjects stay in place; the flavour sprite and Animator
    /// state are not touched.
    /// </summary>
    public void swap(string newColorName, float newSpin, string newFlavor, Color newColor)
    {
        colorName = newColorName;
        spin = newSpin;
        flavor = newFlavor;
        GetComponent<SpriteRenderer>().color = newColor;
    }
}
