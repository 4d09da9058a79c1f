/*
 * Runs a hex-grid match-three puzzle in Unity. It builds the board when the level starts, spawns
 * quarks using random color, flavor and spin weights that rebalance after each pick, and checks
 * three selected quarks for a red, green and blue triple around a shared centre. Callers fill
 * toCheck, and CheckQuarks moves a valid triple into quarksToEmpty. Update then starts
 * RemoveMatched, which animates and destroys the quarks, calls Refill or LevelOneRefill, then
 * Fall, and finally sets finished so Update can clear processing. Awake sets the static qm and
 * loads levelData. Start waits 0.1 seconds before building the grid and the star thresholds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using System;

public class QuarkManager : MonoBehaviour {

    /// <summary>
    /// Awake sets this to the first instance that wakes, and later instances leave it unchanged.
    /// </summary>
    public static QuarkManager qm;

    public LevelScriptableObject levelData;

    [Header("<Kinds of Hexes>")]
    public GameObject[] quarkTypes;
    public GameObject[] antiTypes;

    [Header("<Quarks in the Scene>")]
    public List<GameObject> quarks;

    [Header("<Flavors and Spins>")]
    public string[] flavors;
    public float[] spins;

    [Header("<Colors>")]
    public Sprite red;
    public Sprite green;
    public Sprite blue;
    public Sprite electron;

    /// <summary>
    /// These are relative weights for the base color roll in MakeQuark, with a total of 100. Each
    /// pick takes 6 from the chosen color and gives 2 to each of the other three, so the total
    /// stays 100 and a color that keeps coming up grows less likely.
    /// </summary>
    private int blueChance = 25;
    private int greenChance = 25;
    private int redChance = 25;
    private int deadChance = 25;
    /// <summary>
    /// This is the chance in 100 of spin index 0. Picking index 0 lowers it by 8, and picking index
    /// 1 raises it by 8.
    /// </summary>
    private int upChance = 50;

    /// <summary>
    /// This counts LevelOneRefill calls. The first call uses one fixed layout and every later call
    /// uses another.
    /// </summary>
    private int refillCount = 1;

    /// <summary>
    /// The two weights always add up to 100. A spawn moves 5 from antiChance to noSpawnChance, and
    /// a failed roll moves 5 back while antiCount is below 3.
    /// </summary>
    private int antiChance = 33;
    private int noSpawnChance = 67;

    public GameObject spriteGO;
    public Sprite[] flavorSprites;
    public Sprite[] antiflavorSprites;
    public Sprite[] spinSprites;

    private AudioSource source;

    [Header("<Audio>")]
    public AudioClip barFillSFX;
    public AudioClip match;
    public AudioClip swapSFX;
    public AudioClip clickSFX;
    public AudioClip antiQuarkAppear;
    public AudioClip makeMeson;
    public AudioClip meepMerp;

    // list of current quarks highlighted, to do match checks
    [HideInInspector]
    public List<GameObject> quarksToEmpty;
    [HideInInspector]
    public List<GameObject> quarksToApplyMesonAnimation;
    /// <summary>
    /// RemoveMatched fills this with grid points it has vacated. Refill and Fall read it, and it is
    /// reset at the end of each removal pass.
    /// </summary>
    private List<Point> spotsToRefill;

    [HideInInspector]
    public List<GameObject> toCheck;
    [HideInInspector]
    public List<GameObject> toSwap;

    /// <summary>
    /// processing and finished form a handshake with Update. processing blocks a second
    /// RemoveMatched from starting, and finished is set by RemoveMatched when its pass ends.
    /// </summary>
    [HideInInspector]
    public bool processing;
    [HideInInspector]
    public bool finished;

    /// <summary>
    /// RemoveMatched passes this to the match animation as it is, and passes it minus one to
    /// UpdateObjectivesAndScore.
    /// </summary>
    [HideInInspector]
    public int objectiveIndex;

    /// <summary>
    /// This counts anti quarks placed by MakeAntiQuark. It also picks each new anti quark's
    /// horizontal slot and its antiIndex.
    /// </summary>
    public int antiCount;

    /// <summary>
    /// When set, RemoveMatched plays makeMeson instead of match, and the flag is cleared after one
    /// use.
    /// </summary>
    [HideInInspector]
    public bool mesonRemoval;

    /// <summary>
    /// The first flavored MakeQuark call creates this with one weight per entry in
    /// levelData.flavors.
    /// </summary>
    private int[] flavorChances;

    /// <summary>
    /// Start is a coroutine, so nothing below runs until 0.1 seconds have passed. Until then
    /// source, spotsToRefill, toCheck and toSwap are not assigned here.
    /// </summary>
    private IEnumerator Start() {
        yield return new WaitForSeconds(0.1f);

        source = GetComponent<AudioSource>();
        VolumeHandler.ScaleVolume(source, "SFX");

        spotsToRefill = new List<Point>();

        // Each tutorial flag selects a fixed starting layout. Any other level gets a pseudo-random
        // grid of the configured height and width.
        if (levelData.tutorialLevelOne) {
            quarks = QuarkInitializer.InitializeTutorial();
        } else if (levelData.tutorialLevelTwo) {
            quarks = QuarkInitializer.InitializeTutorial2();
        } else if (levelData.tutorialLevelSpin) {
            quarks = QuarkInitializer.InitializeTutorialSpin();
        } else {
            quarks = QuarkInitializer.InitializePseudoRandom(levelData.gridHeight, levelData.gridWidth);
        }

        toCheck = new List<GameObject>();
        toSwap = new List<GameObject>();

        // For example, moveLimit 20, goals {3,2,1} and extraMoves 4 give (20-6-4)*1000 = 10000. If
        // each objective score were 500, the goal terms add 3000, for 13000 in total. The first
        // three goals and scores are indexed, so both arrays need at least three entries. Tutorial
        // levels one and two skip this, and their starScore3 keeps whatever StarManager already
        // holds.
        if (!levelData.tutorialLevelOne && !levelData.tutorialLevelTwo) {
            // calculate star scores
            StarManager.sm.starScore3 = (levelData.moveLimit - (levelData.objectiveGoals.Sum()) - levelData.extraMoves) *
                1000 +
                levelData.objectiveGoals[0] * ObjectiveManager.om.objectiveScores[0] +
                levelData.objectiveGoals[1] * ObjectiveManager.om.objectiveScores[1] +
                levelData.objectiveGoals[2] * ObjectiveManager.om.objectiveScores[2];
        }

        // The lower star thresholds are percentages of starScore3. For example, 40 percent of
        // 13000 gives 5200. Dividing by 100f keeps the fraction rather than truncating it.
        StarManager.sm.starScore1 = StarManager.sm.starScore3 * (StarManager.sm.starScore1Percent / 100f);
        StarManager.sm.starScore2 = StarManager.sm.starScore3 * (StarManager.sm.starScore2Percent / 100f);
    }

    /// <summary>
    /// The scene name must match an asset under Resources/Level Scriptable Objects. levelData is
    /// read on the next lines, so a missing asset stops Awake there.
    /// </summary>
    public void Awake() {
        if (qm == null) {
            qm = GetComponent<QuarkManager>();
        }

        levelData = Resources.Load<LevelScriptableObject>("Level Scriptable Objects/"+
            UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        if (levelData.tutorialCanvas != null) {
            var instanced = Instantiate(levelData.tutorialCanvas);
            // The instanced tutorial canvas is given the main camera as its world camera.
            instanced.GetComponent<Canvas>().worldCamera = Camera.main;
        }
    }

    /// <summary>
    /// Update starts at most one removal pass at a time. Quarks queued while a pass runs wait until
    /// processing is cleared on the frame after finished becomes true.
    /// </summary>
    private void Update() {
        if (!processing && quarksToEmpty.Count > 0) {
            Debug.Log("Processing " + quarksToEmpty.Count + " quarks");
            processing = true;
            finished = false;
            StartCoroutine(RemoveMatched());
        } else if (processing && finished) {
            Debug.Log("Done!");
            processing = false;
        }
    }

    /// <summary>
    /// A value of 99 in any index argument means the method picks that attribute at random. The
    /// color roll draws from [0, 100). For example, with weights 25/25/25/25 a roll of 30 is not
    /// below 25 but is below 50, so it gives index 1 and the weights become 27/19/27/27. baseIndex
    /// selects the prefab from quarkTypes.
    /// </summary>
    public GameObject MakeQuark(int i, int j, int colorIndex = 99, int flavorIndex=99, int spinIndex = 99) {
        int baseIndex;
        if (colorIndex == 99) {
            int baseColorIndex = Random.Range(0, blueChance + greenChance + redChance + deadChance);

            if (baseColorIndex < blueChance) {
                baseIndex = 0;
                blueChance -= 6;
                greenChance += 2;
                redChance += 2;
                deadChance += 2;
            } else if (baseColorIndex < blueChance + greenChance) {
                baseIndex = 1;
                greenChance -= 6;
                blueChance += 2;
                redChance += 2;
                deadChance += 2;
            } else if (baseColorIndex < (blueChance + greenChance + redChance)) {
                baseIndex = 2;
                redChance -= 6;
                greenChance += 2;
                blueChance += 2;
                deadChance += 2;
            } else {
                baseIndex = 3;
                deadChance -= 6;
                greenChance += 2;
                redChance += 2;
                blueChance += 2;
            }
        } else {
            baseIndex = colorIndex;
        }

        // With two flavors the weights start at 50/50, and with three they start at 33 each. The
        // chosen flavor loses 8 (or 6 with three flavors) and the others share the same amount.
        // For example, 50/50 with a roll of 10 picks index 0 and becomes 42/58. When flavors are
        // disabled this index is not used.
        int flavorBaseIndex = -1;
        if (flavorIndex == 99 && (levelData.flavorEnabled)) {
            if (flavorChances == null) {
                flavorChances = new int[levelData.flavors.Length];
                for (int n = 0; n < levelData.flavors.Length; n++) {
                    if (levelData.flavors.Length == 2) {
                        flavorChances[n] = 50;
                    } else {
                        flavorChances[n] = 33;
                    }
                }
            }
           
            int baseFlavorIndex = Random.Range(0, flavorChances.Sum());

            if (levelData.flavors.Length == 2) {
                if (baseFlavorIndex < flavorChances[0]) {
                    flavorBaseIndex = 0;
                    flavorChances[0] -= 8;
                    flavorChances[1] += 8;
                }
                else {
                    flavorBaseIndex = 1;
                    flavorChances[0] += 8;
                    flavorChances[1] -= 8;
                }
            } else {
                if (baseFlavorIndex < flavorChances[0]) {

                    flavorBaseIndex = 0;
                    flavorChances[0] -= 6;
                    flavorChances[1] += 3;
                    flavorChances[2] += 3;
                }
                else if (baseFlavorIndex < (flavorChances[0] + flavorChances[1])) {
                    flavorBaseIndex = 1;
                    flavorChances[0] += 3;
                    flavorChances[1] -= 6;
                    flavorChances[2] += 3;
                }
                else {
                    flavorBaseIndex = 2;
                    flavorChances[0] += 3;
                    flavorChances[1] += 3;
                    flavorChances[2] -= 6;
                }
            }
        }
        else {
            flavorBaseIndex = flavorIndex;
        }

        int spinBaseIndex;
        // The spin roll always draws out of 100. Its result indexes spins, and index 0 is paired
        // with upChance.
        if (spinIndex == 99 && (levelData.spinEnabled)) {
            int baseSpinIndex = Random.Range(0, 100);

            if (baseSpinIndex < upChance) {
                spinBaseIndex = 0;
                upChance -= 8;
            }
            else {
                spinBaseIndex = 1;
                upChance += 8;
            }
        } else {
            spinBaseIndex = spinIndex;
        }

        // Electron quarks get no flavor or spin. Every other quark gets a child created from
        // spriteGO for each enabled attribute.
        GameObject q = Instantiate(quarkTypes[baseIndex]);
        q.GetComponent<Quark>().q = i;
        q.GetComponent<Quark>().r = j;
        if ((levelData.flavorEnabled)) {
            if (q.GetComponent<Quark>().colorName != eColor.electron) {
                q.GetComponent<Quark>().flavor = levelData.flavors[flavorBaseIndex];

                GameObject s = Instantiate(spriteGO);
                // SetFlavorSprite reads the quark's last child. This works because the child just
                // parented here is appended last.
                s.transform.SetParent(q.transform);
                s.GetComponent<ArrowColor>().isParented = true;

                SetFlavorSprite(q, q.GetComponent<Quark>().flavor, false);
                q.GetComponent<Quark>().flavorSprite = s;
            }
        }

        if ((levelData.spinEnabled)) {
            if (q.GetComponent<Quark>().colorName != eColor.electron) {
                // SetSpinSprite compares the spin's text with exactly "0.5" and "-0.5". Any other
                // text leaves the arrow sprite as spriteGO supplied it.
                Debug.Log(spins[spinBaseIndex]);
                q.GetComponent<Quark>().spin = spins[spinBaseIndex];
                
                GameObject spinSprite = Instantiate(spriteGO);
                spinSprite.transform.SetParent(q.transform);
                spinSprite.GetComponent<ArrowColor>().isParented = true;
                
                SetSpinSprite(q, (q.GetComponent<Quark>().spin.ToString()));
            }
        }
        
        // Grid coordinates are set before this, so SetPosition places the object at (q, r). Refill
        // uses negative r to place new quarks above the grid.
        q.GetComponent<Quark>().SetPosition();
        return q;
    }

    /// <summary>
    /// The method styles the quark's last child. Flavors map to sprite slots as up 0, charm 1,
    /// strange 2, top and bottom both 3, and down 4. When anti is true the slot is taken from
    /// antiflavorSprites instead. Rotation, local position and scale are reset so the icon sits
    /// centred and upright on its parent.
    /// </summary>
    private void SetFlavorSprite(GameObject quark, eFlavor flavor, bool anti=false) {
        SpriteRenderer flavorCol = quark.transform.GetChild(quark.transform.childCount - 1).GetComponent<SpriteRenderer>();

        switch (flavor) {
            case (eFlavor.up):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[0];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[0];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
            case (eFlavor.down):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[4];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[4];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
            case (eFlavor.charm):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[1];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[1];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
            case (eFlavor.strange):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[2];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[2];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
            case (eFlavor.top):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[3];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[3];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
            case (eFlavor.bottom):
                if (!anti) {
                    flavorCol.sprite = flavorSprites[3];
                    flavorCol.transform.rotation = Quaternion.identity;
                } else {
                    flavorCol.sprite = antiflavorSprites[3];
                    flavorCol.transform.rotation = Quaternion.identity;
                }
                break;
        }

        flavorCol.transform.localPosition = Vector3.zero;
        flavorCol.transform.localScale = Vector3.one;

        // Only regular quarks move their flavor icon to the Middle layer. Anti quark icons keep
        // their existing layer.
        if (!anti)
        flavorCol.GetComponent<SpriteRenderer>().sortingLayerName = "Middle";
    }

    private void SetSpinSprite(GameObject quark, string spin) {
        // Like SetFlavorSprite, this styles the last child, so it must run right after the spin
        // child is parented.
        SpriteRenderer arrow = quark.transform.GetChild(quark.transform.childCount - 1).GetComponent<SpriteRenderer>();

        switch (spin) {
            case ("0.5"):
                arrow.sprite = spinSprites[0];
                break;
            case ("-0.5"):
                arrow.sprite = spinSprites[1];
                break;
        }

        arrow.transform.rotation = Quaternion.identity;

        arrow.transform.localPosition = Vector3.zero;
        arrow.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// The method acts only when exactly three quarks are selected, and it always clears the
    /// selection afterwards. A valid RGB neighbor triple always reaches CheckObjectives. If spin is
    /// enabled, CheckDelta passes and the absolute spin sum is 0.5 within float tolerance, only
    /// meepMerp plays: nothing is removed and no turn is used. For example, spins 0.5, 0.5 and -0.5
    /// sum to 0.5 and take that path, while 0.5, 0.5 and 0.5 sum to 1.5 and are removed.
    /// </summary>
    public void CheckQuarks() {
        if (toCheck.Count == 3) {
            if (CheckRGB(toCheck[0], toCheck[1], toCheck[2])) {
                ObjectiveManager.om.CheckObjectives(toCheck[0].GetComponent<Quark>(), toCheck[1].GetComponent<Quark>(), toCheck[2].GetComponent<Quark>());

                if ((levelData.spinEnabled) && ObjectiveManager.om.CheckDelta(toCheck[0].GetComponent<Quark>(), toCheck[1].GetComponent<Quark>(), toCheck[2].GetComponent<Quark>()) &&
                    (Mathf.Abs(Mathf.Abs(toCheck[0].GetComponent<Quark>().spin + toCheck[1].GetComponent<Quark>().spin +
                        toCheck[2].GetComponent<Quark>().spin) - 0.5f) < 0.00001f)) {
                    source.PlayOneShot(meepMerp);
                }
                else {
                    quarksToEmpty.Add(toCheck[0]);
                    quarksToEmpty.Add(toCheck[1]);
                    quarksToEmpty.Add(toCheck[2]);

                    // After a removal, an anti quark may be rolled for, but only once the score
                    // passes 3000.
                    if ((levelData.antiEnabled) && GameManager.gm.score > 3000) {
                        MakeAntiQuark();
                    }

                    GameManager.gm.SubtractTurn();
                }
            }
        }
        
        toCheck = new List<GameObject>();
    }

    /// <summary>
    /// Each of the three quarks adds to at most one counter. A quark of any other color, such as an
    /// electron, counts toward none, so a triple containing one always fails.
    /// </summary>
    public bool CheckRGB(GameObject q1, GameObject q2, GameObject q3) {
        int red = 0;
        int green = 0;
        int blue = 0;

        switch (q1.GetComponent<Quark>().colorName) {
            case (eColor.red):
                red += 1;
                break;
            case (eColor.green):
                green += 1;
                break;
            case (eColor.blue):
                blue += 1;
                break;
        }

        switch (q2.GetComponent<Quark>().colorName) {
            case (eColor.red):
                red += 1;
                break;
            case (eColor.green):
                green += 1;
                break;
            case (eColor.blue):
                blue += 1;
                break;
        }

        switch (q3.GetComponent<Quark>().colorName) {
            case (eColor.red):
                red += 1;
                break;
            case (eColor.green):
                green += 1;
                break;
            case (eColor.blue):
                blue += 1;
                break;
        }

        if (red == 1 && green == 1 && blue == 1 && AreNeighbors(q1, q2, q3) == true) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// q2 is treated as the centre, and q1 and q3 must each sit on one of q2's six neighboring
    /// cells. q1 and q3 are not checked against each other, so argument order matters. For example,
    /// the middle of three cells in a row passes only when it is given as q2.
    /// </summary>
    public bool AreNeighbors(GameObject q1, GameObject q2, GameObject q3) {
        bool neighbors = true;

        foreach (GameObject go in new List<GameObject>() { q1, q3 }) {
            bool isHit = false;
            foreach (eNeighbor neighbor in Enum.GetValues(typeof(eNeighbor))) {
                int[] q = Neighbor(q2, neighbor);
                if (isHit == false)
                    isHit = (go.GetComponent<Quark>().q == q[0] && go.GetComponent<Quark>().r == q[1]);
            }
            if (isHit == false || neighbors == false) {
                neighbors = false;
            }
        }
        return neighbors;
    }

    /// <summary>
    /// Columns are offset by the parity of q, so diagonal neighbors shift r differently for even
    /// and odd columns. An unlisted enum value returns {0, 0}.
    /// </summary>
    public int[] Neighbor(GameObject q, eNeighbor neighbor) {
        // For example, Two from (2, r) is (3, r), while from (3, r) it is (4, r - 1).
        bool isEven = ((q.GetComponent<Quark>().q) % 2 == 0);
        switch (neighbor) {
            case (eNeighbor.One):
                return new int[2] { q.GetComponent<Quark>().q, q.GetComponent<Quark>().r - 1 };
            case (eNeighbor.Two):
                if (isEven) {
                    return new int[2] { q.GetComponent<Quark>().q + 1, q.GetComponent<Quark>().r };
                } else {
                    return new int[2] { q.GetComponent<Quark>().q + 1, q.GetComponent<Quark>().r - 1 };
                }
            case (eNeighbor.Three):
                if (isEven) {
                    return new int[2] { q.GetComponent<Quark>().q + 1, q.GetComponent<Quark>().r + 1 };
                } else {
                    return new int[2] { q.GetComponent<Quark>().q + 1, q.GetComponent<Quark>().r };
                }
            case (eNeighbor.Four):
                return new int[2] { q.GetComponent<Quark>().q, q.GetComponent<Quark>().r + 1 };
            case (eNeighbor.Five):
                if (isEven) {
                    return new int[2] { q.GetComponent<Quark>().q - 1, q.GetComponent<Quark>().r + 1 };
                }
                else {
                    return new int[2] { q.GetComponent<Quark>().q - 1, q.GetComponent<Quark>().r };
                }
            case (eNeighbor.Six):
                if (isEven) {
                    return new int[2] { q.GetComponent<Quark>().q - 1, q.GetComponent<Quark>().r};
                } else {
                    return new int[2] { q.GetComponent<Quark>().q - 1, q.GetComponent<Quark>().r - 1 };
                }
            default:
                return new int[2];
        }
    }

    /// <summary>
    /// g1 is lifted to front sorting layers so it draws over g2 during the 0.25 second swap. The
    /// loop can end before the lerp reaches exactly 1, so after swapping grid coordinates
    /// SetPosition snaps both quarks onto their new cells. Only g1's layers are changed and then
    /// restored.
    /// </summary>
    public IEnumerator SwapQuarks(GameObject g1, GameObject g2) {
        String oldLayer = g1.GetComponent<SpriteRenderer>().sortingLayerName;
        String oldFlavorLayer = String.Empty;
        g1.GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";

        if (g1.GetComponent<Quark>().flavorSprite != null) {
            oldFlavorLayer = g1.GetComponent<Quark>().flavorSprite.GetComponent<SpriteRenderer>().sortingLayerName;
            g1.GetComponent<Quark>().flavorSprite.GetComponent<SpriteRenderer>().sortingLayerName = "MoreMoreFront";
        }

        Vector2 q1Location = g1.transform.position;
        Vector2 q2Location = g2.transform.position;

        float elapsedTime = 0;

        source.PlayOneShot(swapSFX);
        while (elapsedTime < 0.25f) {
            g1.transform.position = Vector2.Lerp(q1Location, q2Location, (elapsedTime / 0.25f));
            g2.transform.position = Vector2.Lerp(q2Location, q1Location, (elapsedTime / 0.25f));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        int tempq = g1.GetComponent<Quark>().q;
        int tempr = g1.GetComponent<Quark>().r;

        g1.GetComponent<Quark>().q = g2.GetComponent<Quark>().q;
        g1.GetComponent<Quark>().r = g2.GetComponent<Quark>().r;

        g2.GetComponent<Quark>().q = tempq;
        g2.GetComponent<Quark>().r = tempr;

        g1.GetComponent<Quark>().SetPosition();
        g2.GetComponent<Quark>().SetPosition();

        g1.GetComponent<SpriteRenderer>().sortingLayerName = oldLayer;
        if (g1.GetComponent<Quark>().flavorSprite != null) {
            g1.GetComponent<Quark>().flavorSprite.GetComponent<SpriteRenderer>().sortingLayerName = oldFlavorLayer;
        }
    }

    /// <summary>
    /// A pass counts as a regular match only when exactly three quarks are queued and the first is
    /// not an electron. Only regular matches update objectives and check for a win or loss at the
    /// end.
    /// </summary>
    public IEnumerator RemoveMatched() {
        bool match3 = false;
        if (quarksToEmpty.Count == 3 && quarksToEmpty[0].GetComponent<Quark>().colorName != eColor.electron) {
            match3 = true;
        }
        foreach (GameObject g in quarksToEmpty) {
            spotsToRefill.Add(new Point(g.GetComponent<Quark>().q, g.GetComponent<Quark>().r));

            // Moving the coordinates to -100 takes the quark off the grid straight away. While it
            // animates, no lookup by (q, r) finds it, and new quarks are at r of -1 and below, so
            // they cannot clash with it.
            g.GetComponent<Quark>().q = -100;
            g.GetComponent<Quark>().r = -100;

            // destroyFX is skipped when exactly two quarks are marked for the meson animation.
            if (quarksToApplyMesonAnimation.Count != 2) {
                Instantiate(g.GetComponent<Quark>().destroyFX, g.transform.position, Quaternion.identity);
            }
        }

        if (AnimatorController.ac != null) {
            if (match3) {
                // The animation is given its own copy of the list. The matched quarks leave quarks
                // and quarksToEmpty here, so the destroy loop below does not touch them.
                StartCoroutine(
                   AnimatorController.ac.PlayMatchAnimation(new List<GameObject>(quarksToEmpty), objectiveIndex));
                foreach (var q in quarksToEmpty) {
                    quarks.Remove(q);
                }

                Debug.Log(quarksToEmpty.Count + " Replaced By Match");

                quarksToEmpty = new List<GameObject>();

            } else {
                // In the meson case, the two animated quarks leave both lists. After 0.5 seconds,
                // row effects fire left and right from the last one's position, which was saved
                // before the wait. Any other queued quarks shrink and are destroyed below.
                if (quarksToApplyMesonAnimation.Count == 2) {
                    foreach (var q in quarksToApplyMesonAnimation) {
                        quarks.Remove(q);
                        quarksToEmpty.Remove(q);
                    }

                    StartCoroutine( AnimatorController.ac.PlayMatchAnimation(new List<GameObject>(quarksToApplyMesonAnimation), objectiveIndex));
                    
                    var last = quarksToApplyMesonAnimation.Last();
                    Vector3 rowEffectLocation = last.transform.position;
                    yield return new WaitForSeconds(0.5f);
                        Quaternion launchLeft = Quaternion.Euler(new Vector3(-180f, 90f, -90f));
                        Quaternion launchRight = Quaternion.Euler(new Vector3(0f, 90f, -90f));
                     Instantiate(last.GetComponent<Quark>().rowRightFX, rowEffectLocation, launchRight);
                      Instantiate(last.GetComponent<Quark>().rowLeftFX, rowEffectLocation, launchLeft);
                }
                foreach (var q in quarksToEmpty) {
                    q.GetComponent<Animator>().SetTrigger("Shrink");
                }

                quarksToApplyMesonAnimation = new List<GameObject>();
            }
        } else {
            Debug.LogError("Please, set the animator!");
        }

        source.PlayOneShot((!mesonRemoval) ? match : makeMeson);
        mesonRemoval = false;
        // The 0.7 second wait lets the Shrink animation play before the quarks are destroyed.
        yield return new WaitForSeconds(0.7f);
        // emptying quarks
        foreach (var q in quarksToEmpty) {
            quarks.Remove(q);
            Destroy(q);
        }

        Debug.Log(quarksToEmpty.Count + " Replaced By Non-Match");

        quarksToEmpty = new List<GameObject>();
        if (!levelData.tutorialLevelOne) {
            // Tutorial level one refills with fixed colors, and every other level refills at
            // random. Either way, Fall must run after this, because it relies on the new quarks
            // above each vacated spot.
            Refill();
        } else {
            LevelOneRefill();
        }
        
        Fall();
        // Fall moves each quark down in 0.05 second steps, so this 0.15 second wait covers a short
        // drop before objectives and the win check run.
        yield return new WaitForSeconds(0.15f); // wait for fall animation
        
        if (match3) {
            ObjectiveManager.om.UpdateObjectivesAndScore(objectiveIndex-1);
            GameManager.gm.CheckWinLose();
        }

        spotsToRefill = new List<Point>();
        finished = true;
    }

    /// <summary>
    /// A removed spot in column c spawns a quark at r = -1, then -2, and so on above the grid. For
    /// example, two spots in column 3 create quarks at (3, -1) and (3, -2). The array has six
    /// entries, so q must be between 0 and 5.
    /// </summary>
    public void Refill() {
        int[] columns = new int[6];
        foreach (Point spot in spotsToRefill) {
            columns[spot.q] -= 1;
            GameObject q = MakeQuark(spot.q, columns[spot.q]);
            quarks.Add(q);
        }
    }

    /// <summary>
    /// On the first call, the first refill in column 2 gets color 2 and every other refill gets
    /// color 0, all with colliders disabled. On later calls, the first refill in column 0 gets
    /// color 1 and the rest get color 0, with colliders left on.
    /// </summary>
    public void LevelOneRefill() {
        int[] columns = new int[6];
        if (refillCount == 1) {
            foreach (Point spot in spotsToRefill) {
                columns[spot.q] -= 1;
                if (columns[spot.q] == -1 && spot.q == 2) {

                    Debug.Log(spot.q + ", " + spot.r);
                    GameObject q = MakeQuark(spot.q, columns[spot.q], 2);
                    q.GetComponent<Collider2D>().enabled = false;
                    quarks.Add(q);
                }

                else {
                    Debug.Log("see me twice");
                    GameObject q = MakeQuark(spot.q, columns[spot.q], 0);
                    q.GetComponent<Collider2D>().enabled = false;
                    quarks.Add(q);
                }
            }
            refillCount++;
        }

        else {
            foreach (Point spot in spotsToRefill) {
                columns[spot.q] -= 1;
                if (columns[spot.q] == -1 && spot.q == 0) {

                    GameObject q = MakeQuark(spot.q, columns[spot.q], 1);
                    quarks.Add(q);
                }

                else {
                    GameObject q = MakeQuark(spot.q, columns[spot.q], 0);
                    quarks.Add(q);
                }
            }
            refillCount++;
        }
    }

    /// <summary>
    /// Spots are handled from the top down. For each spot, the search starts in the row above,
    /// steps upward past empty cells, and then collects the unbroken stack of quarks above it. The
    /// upward search ends because a refill quark already sits above every vacated spot. A quark
    /// above n vacated spots in its column is listed n times and so gets n one-row MoveDown calls.
    /// For example, with spots at r 2 and 3, the quarks at r 1, 0, -1 and -2 each fall two rows.
    /// </summary>
    public void Fall() {
        // animate each quark falling down the appropriate number of spaces
        Debug.Log("Falling");
        spotsToRefill = spotsToRefill.OrderBy(go => go.r).ToList();
        var quarksToFall = new List<GameObject>();
        foreach (var coordinate in spotsToRefill) {
            int currentR = coordinate.r - 1;
            GameObject cur = quarks.Find(go => go.GetComponent<Quark>().r == currentR && go.GetComponent<Quark>().q == coordinate.q);
            while (cur == null) {
                currentR--;
                cur = quarks.Find(go => go.GetComponent<Quark>().r == currentR && go.GetComponent<Quark>().q == coordinate.q);
            }
            while (cur != null) {
                quarksToFall.Add(cur);
                currentR--;
                cur = quarks.Find(go => go.GetComponent<Quark>().r == currentR && go.GetComponent<Quark>().q == coordinate.q);
            }
        }
        var spotsToFall = 1;
        var fallTime = 0.05f;
        foreach (var q in quarksToFall) {
            StartCoroutine(MoveDown(q.GetComponent<Quark>(), spotsToFall, fallTime));
        }
        source.PlayOneShot(clickSFX);
    }

    /// <summary>
    /// Each row step slides the quark 0.866 units down over fallTime and adds 1 to r. SetPosition
    /// then places the quark by its final r, so several MoveDown calls on the same quark leave it
    /// on the right cell. quarkChecked is cleared so the quark can be selected again.
    /// </summary>
    public IEnumerator MoveDown(Quark quark, int spotsToFall, float fallTime) {
        
        for (int i = 0; i < spotsToFall; i++) {
            float elapsedTime = 0;
            Vector2 oldVec = quark.transform.position;
            Vector2 newVec = new Vector2(quark.transform.position.x,
                quark.transform.position.y - 0.866f);
            while (elapsedTime < fallTime) {
                quark.transform.position = Vector2.Lerp(oldVec, newVec, (elapsedTime / fallTime));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
                quark.transform.position = newVec;
            }
            quark.r += 1;
        }
        quark.SetPosition();
        quark.quarkChecked = false;
    }

    /// <summary>
    /// The roll draws from [0, 100), and forceSpawn bypasses it. Slots start at x 3.8 when the safe
    /// area is shorter than the screen, or 4.1 otherwise, and step left by 0.845 for each existing
    /// anti quark. For example, antiCount 1 on a full screen gives 3.255. A spawn happens only
    /// while antiCount is 2 or less, so at most three slots are filled, even when forced.
    /// </summary>
    public void MakeAntiQuark(bool forceSpawn=false, int colorIndex = 99) {
        int index = Random.Range(0, antiChance + noSpawnChance);

        if (index < antiChance || forceSpawn) {
            float x = 0f;

            if (Screen.safeArea.size.y < Screen.height) {
                x = 3.8f - (0.845f * antiCount);
            }
            else {
                x = 4.1f - (0.845f * antiCount);
            }

            if (antiCount <= 2) {
                noSpawnChance += 5;
                antiChance -= 5;
                antiCount++;

                GameObject antiQuark;
                int index2;

                if (colorIndex == 99) {
                    index2 = Random.Range(0, 3);
                } else {
                    index2 = colorIndex;
                }
                {
                    antiQuark = Instantiate(antiTypes[index2]);
                    // antiIndex is the slot number of the new anti quark: 0, 1 or 2. index2 is
                    // then reused to pick a uniformly random flavor from the level, so
                    // levelData.flavors must not be empty.
                    antiQuark.GetComponentInChildren<AntiQuark>().antiIndex = antiCount - 1;
                    index2 = Random.Range(0, levelData.flavors.Length);

                    antiQuark.GetComponentInChildren<AntiQuark>().flavor = levelData.flavors[index2];

                    SetFlavorSprite(antiQuark, antiQuark.GetComponentInChildren<AntiQuark>().flavor, true);



                    antiQuark.GetComponent<DragAndDrop>().x = x;

                    if (Screen.safeArea.size.y < Screen.height) {
                        antiQuark.GetComponent<DragAndDrop>().y = 1.55f;
                    }
                    else {
                        antiQuark.GetComponent<DragAndDrop>().y = 1.85f;
                    }
                    antiQuark.GetComponent<DragAndDrop>().SetPosition();

                    source.PlayOneShot(antiQuarkAppear);

                    var animator = antiQuark.GetComponent<Animator>();
                    animator.SetTrigger("Pulse");
                    // A forced spawn lifts the anti quark's renderer and child 1's renderer to the
                    // front sorting layers.
                    if (forceSpawn) {
                        antiQuark.GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                        antiQuark.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "MoreMoreFront";
                    }
                }
            }
        } else {
            // A failed roll makes the next roll more likely to spawn. For example, weights of
            // 33/67 become 38/62.
            if (antiCount < 3) {
                noSpawnChance -= 5;
                antiChance += 5;
            }
        }
    }
}
