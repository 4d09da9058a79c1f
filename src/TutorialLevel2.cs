/*
 * Runs a click-driven tutorial in three phases, holding the game paused while text is shown.
 * Welcome lines advance on each click, and the last one raises the quarks at r 3 with q 1 to 3 and
 * unpauses so the player can match them. When the score reaches exactly 3000, the cover is hidden,
 * the turn counter flashes and instruction lines follow. After that, every remembered quark that
 * still exists gets its collider back and the object destroys itself. The field i indexes
 * whichever dialog array is current and is reset to -1 between phases.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialLevel2 : MonoBehaviour {
    public Text tutorialText;
    private Coroutine currentTextScroll;

    public GameObject cover;

    public GameObject movesHighlight;

    private bool welcoming = true;
    private int i = -1;

    public string[] welcomeDialog;
    private bool matching;
    public string matchDialog;
    private bool instructing;
    private bool instructionStarted;
    public string[] instructionDialog;

    public GameObject turnCounter;

    GameObject[] levelTwoElectrons;
    GameObject[] levelTwoQuarks;
    // Start is called before the first frame update
    void Start()
    {
        ShowNextWelcomeDialog();
        PauseMenu.GameIsPaused = true;

        // GameObject.Find returns only active objects, so both objects must be active when the
        // scene loads; they stay hidden until HighlightTurnCounter.
        movesHighlight = GameObject.Find("moves highlight");
        movesHighlight.SetActive(false);

        turnCounter = GameObject.Find("Moves");
        turnCounter.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (welcoming) {
            if (!PauseMenu.GameIsPaused) {
                PauseMenu.GameIsPaused = true;
            }
            // With three welcome lines, Start shows index 0, two clicks show 1 and 2, and the
            // third click fails this test and ends the phase. Hex objects are gathered on these
            // clicks, so welcomeDialog needs at least two lines before ShowMatchDialog reads
            // levelTwoQuarks.
            if (i<welcomeDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                levelTwoQuarks = GameObject.FindGameObjectsWithTag("Hex");
            
                ShowNextWelcomeDialog();
            }
            else if (i < welcomeDialog.Length && Input.GetMouseButtonDown (0)) {
                welcoming = false;
                matching = true;
                i = -1;
                tutorialText.color = Color.cyan;
                ShowMatchDialog();
            }
        }

        //matching phase 1

        else if (matching) {
            // instructionStarted stops the coroutine from starting again on each frame of its 1.5
            // s wait, while matching is still true.
            if (GameManager.gm.score == 3000 && !instructionStarted) {
                cover.SetActive(false);

                instructionStarted = true;
                StartCoroutine(MoveToBonusInstruction());
            }
        }

        else if (instructing){
            PauseMenu.GameIsPaused = true;
            if (i < instructionDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextInstructionDialog();
            }
            else if (i < instructionDialog.Length && Input.GetMouseButtonDown (0)) {
                PauseMenu.GameIsPaused = false;
                i = -1;
                instructing = false;

                foreach (GameObject g in levelTwoQuarks) {
                    // Destroyed objects compare equal to null in Unity, so quarks removed during
                    // matching are skipped.
                    if (g != null) {
                        g.GetComponent<Collider2D>().enabled = true;
                    }
                }

                Destroy(this.gameObject);
            }
        }
        
    }

    void ShowNextWelcomeDialog() {
        i++;
        string dialog = welcomeDialog[i];
        // Stopping the previous scroll keeps two coroutines from writing into tutorialText at
        // once.
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));

        if(i == 1){
            ShowDeadCells();
        }
    }

    void ShowDeadCells(){
        levelTwoElectrons = GameObject.FindGameObjectsWithTag("electron");

        foreach (GameObject g in levelTwoElectrons){
            g.GetComponent<SpriteRenderer>().sortingLayerName = "MoreMoreFront";
        }
    }

    void ShowNextInstructionDialog() {
        i++;
        string dialog = instructionDialog[i];
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
    }

    void ShowMatchDialog() {
        foreach (GameObject g in levelTwoQuarks) {
            // && binds tighter than ||, so this selects the quarks at r 3 with q of 1, 2 or 3.
            if(g.GetComponent<Quark>().q == 1 && g.GetComponent<Quark>().r == 3 ||
               g.GetComponent<Quark>().q == 2 && g.GetComponent<Quark>().r == 3 ||
               g.GetComponent<Quark>().q == 3 && g.GetComponent<Quark>().r == 3) {
                   g.GetComponent<SpriteRenderer>().sortingLayerName = "MoreMoreFront";
                   
            }
        }
        PauseMenu.GameIsPaused = false;
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, matchDialog));
    }

    void HighlightTurnCounter(){
        turnCounter.SetActive(true);
        movesHighlight.SetActive(true);
        StartCoroutine(Flash());
    }

    IEnumerator MoveToBonusInstruction() {
        if(currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, "Nice!"));

        yield return new WaitForSeconds(1.5f);
        HighlightTurnCounter();
        ShowNextInstructionDialog();
        instructing = true;
        matching = false;
    }

    /// <summary>
    /// Highlight timeline: hidden at 0.6 s, shown at 1.0 s, hidden at 1.6 s, shown at 2.0 s and
    /// hidden for good at 2.6 s.
    /// </summary>
    IEnumerator Flash(){
        yield return new WaitForSeconds(0.6f);
        movesHighlight.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        movesHighlight.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        movesHighlight.SetActive(false);
        yield return new WaitForSeconds(0.4f);
        movesHighlight.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        movesHighlight.SetActive(false);
    }
}
