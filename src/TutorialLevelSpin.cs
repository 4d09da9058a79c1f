using UnityEngine;
using UnityEngine.UI;

public class TutorialLevelSpin : MonoBehaviour {
    public Text tutorialText;
    private Coroutine currentTextScroll;

    private bool welcoming = true;
    private int i = -1;

    public string[] welcomeDialog;
    private bool instructing;
    public string[] instructionDialog;
    private bool matching;
    public string[] matchDialog;
    private bool matching2;
    private bool instructing2;

    public GameObject[] levelSpinQuarks;
    // Start is called before the first frame update
    void Start()
    {
        ShowNextWelcomeDialog();
        PauseMenu.GameIsPaused = true;
    }

    // Update is called once per frame
    void Update()
    {
         
        //Welcome
        if (welcoming) {
            if (!PauseMenu.GameIsPaused) {
                PauseMenu.GameIsPaused = true;
            }

            if (i<welcomeDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextWelcomeDialog();
                 // Hex objects are gathered after each advancing click, so welcomeDialog needs at
                 // least two lines before the loop below reads levelSpinQuarks.
                 levelSpinQuarks = GameObject.FindGameObjectsWithTag("Hex");
            }
            else if (i < welcomeDialog.Length && Input.GetMouseButtonDown (0)) {
                foreach (GameObject g in levelSpinQuarks) {
                    // && binds tighter than ||, so the quarks at r 3 with q 2, 3 or 4 have their
                    // sprite and children 1 and 2 moved to MoreFront.
                    if(g.GetComponent<Quark>().q == 2 && g.GetComponent<Quark>().r == 3 ||
                       g.GetComponent<Quark>().q == 3 && g.GetComponent<Quark>().r == 3 ||
                       g.GetComponent<Quark>().q == 4 && g.GetComponent<Quark>().r == 3) {

                       g.GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                       g.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                       g.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                    }
                }
                welcoming = false;
                matching = true;
                i = -1;
                tutorialText.color = Color.cyan;
                ShowNextInstructionDialog();
            }
        }

        //matching phase 1
        else if (matching) {
            PauseMenu.GameIsPaused = false; 

            // This needs a new click, because the click that ended the welcome was read on an
            // earlier frame and GetMouseButtonDown is true for one frame only.
            if (Input.GetMouseButtonDown(0)){
                instructing = true;
                matching = false;
            }

        }

        //Instructing
        else if (instructing && GameManager.gm.score == 1232){
            if (i == 0){
                ShowNextInstructionDialog();
            }
            
            PauseMenu.GameIsPaused = true;
            if (i < instructionDialog.Length-2 && Input.GetMouseButtonDown (0)) {
                ShowNextInstructionDialog();
            }
            else if (i < instructionDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextInstructionDialog();
                PauseMenu.GameIsPaused = false;
                i = -1;
                instructing = false;
                matching2 = true;

                foreach (GameObject g in levelSpinQuarks){
                    // Destroyed objects compare equal to null in Unity, so quarks matched away
                    // earlier are skipped.
                    if(g != null) {
                        if(g.GetComponent<Quark>().q == 0 && g.GetComponent<Quark>().r == 2 ||
                            g.GetComponent<Quark>().q == 0 && g.GetComponent<Quark>().r == 3 ||
                            g.GetComponent<Quark>().q == 0 && g.GetComponent<Quark>().r == 4){
                            
                            g.GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                            g.transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                            g.transform.GetChild(2).GetComponent<SpriteRenderer>().sortingLayerName = "MoreFront";
                            g.GetComponent<Collider2D>().enabled = true;
                        }
                    }
                }
            }
        }
        else if (matching2) {
            PauseMenu.GameIsPaused = false; 

            if (Input.GetMouseButtonDown(0)){
                instructing2 = true;
                matching2 = false;
            }

        }

        //Instructing
        else if (instructing2 && GameManager.gm.score == 2170){
            if (i == -1){
                ShowMatchDialog();
            }

            PauseMenu.GameIsPaused = true;
            if (i < matchDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowMatchDialog();
            }
            else if (i < matchDialog.Length && Input.GetMouseButtonDown (0)) {
                PauseMenu.GameIsPaused = false;
                i = -1;
                instructing = false;
                matching2 = true;

                // Enables colliders on every quark QuarkManager holds, not only the ones gathered
                // during the welcome.
                foreach (GameObject g in QuarkManager.qm.quarks) {
                    if (g != null) {
                        g.GetComponent<Collider2D>().enabled = true;
                    }
                }

                Destroy(this.gameObject);
            }
        }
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
        string dialog = matchDialog[i];
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));

    }
}
