/*
 * Owns the six-by-six board of Candy tiles for the neighbour-matching game. Start sets the static
 * cm reference, fills candyLists with random tile prefabs and lays out rows of pivot objects.
 * Candy tiles mark matched cells in refillList. matchAndRefill then walks that list, shifts each
 * marked column down through refill, triggers the shrink and scores the number cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class CandyManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance's Start. Candy reads the grid through it, so tiles need this Start
    /// to have run first.
    /// </summary>
    public static CandyManager cm;

    [System.Serializable]
    public class CandyList
    {
        /// <summary>
        /// Indexed by r, with 0 as the top row; the outer array is indexed by q.
        /// </summary>
        public GameObject[] candies;

        public CandyList()
        {
            candies = new GameObject[6];
        }
    }

    [Header("Kinds of Hexes")]
    public GameObject[] candy;
    public GameObject pivotPoint;

    [Header("Candy Arrays")]
    public CandyList[] candyLists;
    /// <summary>
    /// Same shape as candyLists. A non-null entry marks that slot as matched and waiting to be
    /// cleared.
    /// </summary>
    public CandyList[] refillList;

    // Start is called before the first frame update
    void Start()
    {
        //manager has to have a reference
        if (cm == null)
            cm = GetComponent<CandyManager>();

        //initiate arrays
        candyLists = new CandyList[6];
        for (int i = 0; i < 6; i++)
        {
            candyLists[i] = new CandyList();
        }
        refillList = new CandyList[6];
        for (int i = 0; i < 6; i++)
        {
            refillList[i] = new CandyList();
        }
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                if (refillList[i] != null)
                {
                    refillList[i].candies[j] = null;
                }
            }
        }

        for (int i = 0; i < 6; i++)
        {
            // Random.Range with ints excludes its upper bound, so each slot gets one of candy[0]
            // to candy[3].
            for (int j = 0; j < 6; j++)
            {
                //creates a random color for each hex
                int randomNum = UnityEngine.Random.Range(0, 4);

                //build candy
                GameObject newCandy = Instantiate(candy[randomNum]);

                //set coordinates
                newCandy.GetComponent<Candy>().q = i;
                newCandy.GetComponent<Candy>().r = j;

                //add to candy array
                candyLists[i].candies[j] = newCandy;
            }
        }

        //build pivots
        bool odd = false;
        float x = 0;
        float y = 0;
        // odd flips after every pivot, and each row has five, so each row starts on the opposite
        // parity. Row 0 places pivots at x 0.5, 1.0 (flipped), 2.0, 2.5 (flipped) and 3.5; row 1
        // starts at 0.255. Rows step down 0.433, half the tile row step.
        for (int i = 0; i < 10; i++)
        {
            //first pivot x depends on whether first y is odd or even
            if (odd)
            {
                x = 0.255f;
            }
            else
            {
                x = 0.5f;
            }

            //build another pivot every x spot of y table
            for (int j = 0; j < 5; j++)
            {
                //build pivot
                GameObject newPivot = Instantiate(pivotPoint, new Vector2(x, y), Quaternion.identity);

                //x depends on whether y is odd or even
                if (odd)
                {
                    newPivot.transform.localRotation = Quaternion.Euler(180, 180, 0);
                    x = x + 1;
                }
                else
                {
                    x = x + 0.5f;
                }

                odd = !odd;
            }

            //proceed to next y spot
            y = y - 0.433f;
        }
    }



    public void matchAndRefill()
    {
        int matchFoundCount = 0;
        //look for match hexes in array
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                // Scanning top to bottom is what keeps two marks in one column correct. Example:
                // column A0 A1 A2 A3 with rows 1 and 3 marked becomes R A0 A2 A3, then R' R A0 A2,
                // dropping exactly A1 and A3.
                if (refillList[i].candies[j] != null)
                {
                    //hexes above the match have to fall
                    refill(i, j);

                    //indicate on match hex to shrink (the other two matchs are the ones above it)
                    candyLists[i].candies[j].GetComponent<Animator>().SetTrigger("Shrink");

                    matchFoundCount++;
                    refillList[i].candies[j] = null;
                }
            }
        }

        //update score based on count of hexes eliminated
        GameManager.gm.UpdateScore(matchFoundCount * 1000, 99);
        Debug.Log(matchFoundCount + " Replaced");
    }

    private void refill(int q, int r)
    {
        //iterate down whole column, everything above the matched hex must fall
        for (int i = r; i > 0; i--)
        {
            Candy iHex = candyLists[q].candies[i].GetComponent<Candy>();
            Candy iUpHex = candyLists[q].candies[i - 1].GetComponent<Candy>();

            iHex.swap(iUpHex.colorName, iUpHex.spin, iUpHex.flavor, iUpHex.GetComponent<SpriteRenderer>().color);
        }

        //set up topmost hex with random values
        int randomNum = UnityEngine.Random.Range(0, 4);
        Candy newHex = candyLists[q].candies[0].GetComponent<Candy>();
        SpriteRenderer newSprite = candyLists[q].candies[0].GetComponent<SpriteRenderer>();
        newHex.spin = 0;
        newHex.flavor = string.Empty;
        if (randomNum == 0)
        {
            newHex.colorName = "blue";
            newSprite.color = new Color(0.29803923f, 0.27058825f, 1f, 1f);
        }
        else if (randomNum == 1)
        {
            newHex.colorName = "electron";
            newSprite.color = new Color(0f, 0.46274513f, 0.003921569f, 1f);
        }
        else if (randomNum == 2)
        {
            newHex.colorName = "green";
            newSprite.color = new Color(0.28235295f, 1f, 0.25882354f, 1f);
        }
        else
        {
            newHex.colorName = "red";
            newSprite.color = new Color(1f, 0.16078432f, 0.16078432f, 1f);
        }
        newHex.GetComponent<Animator>().SetTrigger("Idle");
    }

}
