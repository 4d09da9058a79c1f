/*
 * Runs the click-to-select board. Start sets the static qm reference and fills quarks with 36
 * NewQuark tiles; each tile's clicks fill toCheck, and the third click calls checkQuarks, which
 * queues a valid triple in quarksToEmpty. Update then starts RemoveMatched, guarded by processing.
 * It shrinks and scores the queued tiles, waits, records their slots and destroys them. Refill
 * then spawns replacements above the board, and Fall slides each column down and sets finished, so
 * the next Update clears processing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NewQuarkManager : MonoBehaviour
{
    public static NewQuarkManager qm;
    public bool anti;
    /// <summary>
    /// Cleared by the first Update in which quarksSetting is empty; in that frame the other two
    /// branches are skipped.
    /// </summary>
    public bool settingUp = true;
    [Header("Kinds of Hexes")]
    public GameObject[] candy;

    [Header("Candy Array")]
    public List<GameObject> quarks;

    [Header("Flavors")]
    public string[] flavors;

    [Header("Spins")]
    public float[] spins;

    public GameObject spriteGO;
    public Sprite[] flavorSprites;
    public Sprite[] spinSprites;

    public bool somethingIsSpinning;

    [HideInInspector]
    public List<GameObject> quarksSetting;
    [HideInInspector]
    public List<GameObject> quarksToEmpty;

    /// <summary>
    /// Written by RemoveMatched and then read by Refill and Fall, so those two must run after it
    /// and in that order.
    /// </summary>
    private List<Point> spotsToRefill;

    public bool processing;
    private bool finished;
    public GameObject[] toCheck;

    // Start is called before the first frame update
    void Start()
    {
        spotsToRefill = new List<Point>();
        toCheck = new GameObject[3];
        if (qm == null)
            qm = GetComponent<NewQuarkManager>();
        quarks = new List<GameObject>();

        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 6; j++)
            {
                GameObject newOne = MakeCandy(i, j);
                quarks.Add(newOne);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (quarksSetting.Count == 0 && settingUp == true)
        {
            settingUp = false;
        }
        else if (!processing && quarksToEmpty.Count > 0)
        {
            Debug.Log("Processing");
            processing = true;
            finished = false;
            StartCoroutine(RemoveMatched());
        }
        else if (processing && finished)
        {
            Debug.Log("Done!");
            processing = false;
        }
    }

    public void checkQuarks()
    {
        // A triple with a tile that is already queued is not queued again.
        if (RuleManager.rm.CheckAll(toCheck[0], toCheck[1], toCheck[2]) && !toCheck.Any(quarksToEmpty.Contains))
        {
            quarksToEmpty.Add(toCheck[0]);
            quarksToEmpty.Add(toCheck[1]);
            quarksToEmpty.Add(toCheck[2]);
        }
        
        // A fresh array lets the next three clicks start from slot 0 whether or not the triple
        // matched.
        toCheck = new GameObject[3];
        RemoveMatched();
    }

    public GameObject MakeCandy(int i, int j, int colorIndex = 99)
    {
        //pick a random color unless one is given
        int randomColorNum;
        // 99 is the default meaning no colour was given; any other value indexes candy directly.
        // The flavour draw needs flavors to hold at least six entries.
        if (colorIndex == 99)
            randomColorNum = UnityEngine.Random.Range(0, 4);
        else
            randomColorNum = colorIndex;
        int randomFlavorNum = UnityEngine.Random.Range(0, 6);
        int randomSpinNum = UnityEngine.Random.Range(0, 2);

        GameObject newQuark = Instantiate(candy[randomColorNum]);
        newQuark.GetComponent<NewQuark>().q = i;
        newQuark.GetComponent<NewQuark>().r = j;

        // Only non-electrons get a flavour and a flavour sprite child.
        if (newQuark.GetComponent<NewQuark>().colorName != "electron")
        {
            newQuark.GetComponent<NewQuark>().flavor = flavors[randomFlavorNum];
            GameObject flavorSprite = Instantiate(spriteGO);
            flavorSprite.transform.SetParent(newQuark.transform);
            SetFlavorSprite(newQuark, newQuark.GetComponent<NewQuark>().flavor);            
        }

        newQuark.GetComponent<NewQuark>().SetPosition();
        return newQuark;
    }

    public void SetFlavorSprite(GameObject quark, string flavor)
    {
        SpriteRenderer spriteR = quark.transform.GetChild(0).GetComponent<SpriteRenderer>();
        switch (flavor)
        {
            case "up":
                spriteR.sprite = flavorSprites[0];
                spriteR.transform.rotation = Quaternion.identity;
                break;
            case "down":
                spriteR.sprite = flavorSprites[0];
                spriteR.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
                break;
        }
        // SetParent keeps the child's world position by default, so local position and scale are
        // reset to centre the sprite on its quark.
        spriteR.transform.localPosition = Vector3.zero;
        spriteR.transform.localScale = Vector3.one;
    }
    public void SetSpinSprite(GameObject quark, string spin)
    { 
        // Reads the renderer on child index 6. Spin is matched as a string, and anything other
        // than "0.5" or "-0.5" keeps the current sprite.
        SpriteRenderer spriteR = quark.transform.GetChild(6).GetComponent<SpriteRenderer>();
        switch (spin)
        {
            case "0.5":
                spriteR.sprite = spinSprites[0];
                break;
            case "-0.5":
                spriteR.sprite = spinSprites[1];
                break;
        }
        spriteR.transform.rotation = Quaternion.identity;
        spriteR.transform.localPosition = Vector3.zero;
        spriteR.transform.localScale = Vector3.one;
    }

    public IEnumerator RemoveMatched()
    {
        int score = 0;
        // Tiles queued during the wait are left for the next pass.
        int count = quarksToEmpty.Count;
        //look for match hexes in array
        foreach (GameObject go in quarksToEmpty)
        {
            //indicate on match hex to shrink
            go.GetComponent<Animator>().SetTrigger("Shrink");

            // Electrons shrink and are removed like other tiles but add no score.
            if (go.GetComponent<NewQuark>().colorName != "electron")
            {
                score += 1000;
            }
        }
        GameManager.gm.UpdateScore(score, 99);
        Debug.Log(quarksToEmpty.Count + " Replaced");
        // Lets the shrink animation play before the objects are destroyed.
        yield return new WaitForSeconds(1f);

        spotsToRefill = new List<Point>();
        //Collect the points before we remove - need accurate counts
        foreach (GameObject go in quarksToEmpty.GetRange(0, count))
        {
            // Slots are read before Destroy. quarks is pruned so the Find calls in Fall only see
            // live tiles.
            spotsToRefill.Add(new Point(go.GetComponent<NewQuark>().q, go.GetComponent<NewQuark>().r));

            quarks.Remove(go);
            Destroy(go);
        }
        // Removing this pass's tiles from the queue stops Update from starting another pass for them.
        quarksToEmpty.RemoveRange(0, count);
        Refill();
        yield return new WaitForSeconds(0.2f);
        Fall();
    }

    public IEnumerator DestroyElectrons()
    {
        Debug.Log("My guy");
        GameObject[] electrons = GameObject.FindGameObjectsWithTag("electron");
        foreach (GameObject electron in electrons)
        {
            // Random.Range(0, 2) returns 0 or 1, so each electron has an even chance of being
            // queued for the next pass Update starts.
            int destroy = UnityEngine.Random.Range(0, 2);
            if (destroy == 1)
            {
                quarksToEmpty.Add(electron);
            }
        }

        yield return new WaitForSeconds(1);
    }

    public IEnumerator ChangeQuark(GameObject quark)
    {
        quark.GetComponent<Animator>().SetTrigger("Shrink");

        yield return new WaitForSeconds(1);

        
        // Cycles red to green to blue to red; any other colour name, electron included, becomes
        // red. The change happens while the quark is shrunk.
        if (quark.GetComponent<NewQuark>().colorName == "red")
        {
            quark.GetComponent<NewQuark>().colorName = "green";
            quark.GetComponent<SpriteRenderer>().color = new Color(0, 1, 0);
        }
        else if (quark.GetComponent<NewQuark>().colorName == "green")
        {
            quark.GetComponent<NewQuark>().colorName = "blue";
            quark.GetComponent<SpriteRenderer>().color = new Color(0, 0, 1);
        }
        else 
        {
            quark.GetComponent<NewQuark>().colorName = "red";
            quark.GetComponent<SpriteRenderer>().color = new Color(1, 0, 0);
        }
        quark.GetComponent<Animator>().SetTrigger("Idle");
        yield return new WaitForSeconds(0.1f);
    }
    public void Refill()
    {
        int[] columnCounts = new int[6];
        foreach (Point coord in spotsToRefill)
        {
            // Counts go negative per column, so the k-th freed slot in a column spawns its
            // replacement at r=-k, above row 0. Example: two freed slots in column 2 create quarks
            // at (2,-1) and (2,-2).
            columnCounts[coord.q]--;
            GameObject newQuark = MakeCandy(coord.q, columnCounts[coord.q]);
            quarks.Add(newQuark);
        }
    }

    public void Fall()
    {
        Debug.Log("Falling");
        // Freed slots are handled top row first. For each one, the unbroken run of quarks above it
        // in the column moves down one row. Example: freed (2,3) with a new quark at (2,-1) moves
        // rows 2, 1, 0 and -1 to 3, 2, 1 and 0.
        spotsToRefill = spotsToRefill.OrderBy(go => go.r).ToList();
        //Grab the coordinates in the order we put them in
        foreach (Point coordinate in spotsToRefill)
        {
            Debug.Log("Point Falling: " + coordinate.q + "," + coordinate.r);
            int currentR = coordinate.r - 1;
            //Grab the coordinates
            GameObject moveMe = quarks.Find(go => go.GetComponent<NewQuark>().r == currentR && go.GetComponent<NewQuark>().q == coordinate.q);
            if (moveMe == null)
                Debug.Log("HERE");
            while (moveMe != null)
            {
                MoveDown(moveMe.GetComponent<NewQuark>());

                currentR--;
                moveMe = quarks.Find(go => go.GetComponent<NewQuark>().r == currentR && go.GetComponent<NewQuark>().q == coordinate.q);
            }
        }
        finished = true;
    }


    public void MoveDown(NewQuark quark)
    {
        quark.r += 1;
        quark.SetPosition();
        // Cleared because the quark now sits in a different slot.
        quark.quarkChecked = false;
    }
}
