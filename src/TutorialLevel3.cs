using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level 3 tutorial phases: welcoming, instructing, matching, then a wait on the info panels with
/// every flag false, then the final matchDialog. The object is destroyed after the last match line.
/// </summary>
public class TutorialLevel3 : MonoBehaviour { 
    public Text tutorialText;
    private Coroutine currentTextScroll;

    private bool welcoming = true;
    private int i = -1;

    public string[] welcomeDialog;
    private bool instructing;
    public string[] instructionDialog;
    private bool matching;
    public string[] matchDialog;
    private bool last;
    private bool touchedInfoPanel;

    // Start is called before the first frame update
    void Start()
    {
        ShowNextWelcomeDialog();
        PauseMenu.GameIsPaused = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the phase checks. The flag is cleared first so one release starts only one
        // StartMatchDialog.
        if(Input.GetMouseButtonUp(0) && touchedInfoPanel){
            touchedInfoPanel = false;
            StartCoroutine(StartMatchDialog());
        }
        
        //Welcome - when you open the scene
        if (welcoming) {
            if (!PauseMenu.GameIsPaused) {
                PauseMenu.GameIsPaused = true;
            }
            if (i<welcomeDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextWelcomeDialog();
            }
            else if (i < welcomeDialog.Length && Input.GetMouseButtonDown (0)) {
                welcoming = false;
                instructing = true;
                i = -1;
                ShowNextInstructionDialog();
            }
        }

        //Tutorial - after welcoming, goes through the instruction dialog
        else if (instructing){
            PauseMenu.GameIsPaused = true;
            if (i < instructionDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextInstructionDialog();
            }
            else if (i == instructionDialog.Length-1)
            {
                i = -1;
                instructing = false;
                matching = true;
            }
        }

        //Match - waits until player touches screen to move onto descriptions
        else if (matching)
        {
            // The phases depend on the child order: child 0 is hidden and child 2 shown on every
            // matching frame.
            this.transform.GetChild(0).gameObject.SetActive(false);
            this.transform.GetChild(2).gameObject.SetActive(true);
            if (Input.GetMouseButtonDown(0))
            {
                i = -1;
                // With every flag false after this click, the final else branch runs from the next
                // frame on.
                matching = false;
            }
        }

        else
        {
            // The panels are looked up by name every frame, and each must carry ShowInfo.
            bool up = GameObject.Find("Info Panel 1").GetComponent<ShowInfo>().showing;
            bool right = GameObject.Find("Info Panel 2").GetComponent<ShowInfo>().showing;
            bool left = GameObject.Find("Info Panel 3").GetComponent<ShowInfo>().showing;

            if (up || right || left)
            {
                // While any panel is showing and the final dialog has not begun, children 0 to 3
                // stay hidden.
                if (!last){
                    this.transform.GetChild(0).gameObject.SetActive(false);
                    this.transform.GetChild(1).gameObject.SetActive(false);
                    this.transform.GetChild(3).gameObject.SetActive(false);
                    this.transform.GetChild(2).gameObject.SetActive(false);
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                if ((up || right || left) && !last)
                {
                    touchedInfoPanel = true;
                }
            }

            // Once last is set, each click advances matchDialog until ShowMatchDialog destroys the
            // object.
            if (last && Input.GetMouseButtonDown(0))
            {
                ShowMatchDialog();
            }
        }
    }

    /// <summary>
    /// After 0.5 s, shows children 0, 1 and 3 again, leaves child 2 hidden, pauses play and shows
    /// the first match line. A second run, started by a second tap within the wait, stops once last
    /// is set.
    /// </summary>
    IEnumerator StartMatchDialog() {
        yield return new WaitForSeconds(0.5f);
        if (last) yield break;
        last = true;
        this.transform.GetChild(0).gameObject.SetActive(true);
        this.transform.GetChild(1).gameObject.SetActive(true);
        this.transform.GetChild(3).gameObject.SetActive(true);
        PauseMenu.GameIsPaused = true;
        ShowMatchDialog();
    }

    //Scrolls text in the tutorialText box based on what the next index in welcomeDialog is.
    void ShowNextWelcomeDialog() {
        i++;
        string dialog = welcomeDialog[i];
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
    }


    //Scrolls text in the tutorialText box based on what the next index in instructionDialog is.
    void ShowNextInstructionDialog() {
        i++;
        string dialog = instructionDialog[i];
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
    }

    //Scrolls text in the tutorialText box based on what the next index in matchDialog is.
    void ShowMatchDialog() {
        i++;
        // Running past the end unpauses play and removes the tutorial. An empty matchDialog ends
        // on the first call.
        if (i < matchDialog.Length){
            string dialog = matchDialog[i];
            if (currentTextScroll != null)
            {
                StopCoroutine(currentTextScroll);
            }
            currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
        }
        else
        {
            PauseMenu.GameIsPaused = false;
            Destroy(this.gameObject);
        }
    }

}
