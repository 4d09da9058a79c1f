/*
 * Shows an antiquark tutorial that stays idle until the score is exactly 938, 939 or 1232. It then
 * pauses play, shows its three children, spawns one antiquark and steps through welcome and
 * instruction lines on clicks. The last instruction click moves the DragAndDrop object's sprites
 * to the Front layer, unpauses and hides the children. After that it watches QuarkManager's
 * antiquark count, and on the first frame the count drops while the score is 938 or more, it
 * pauses again and shows the match lines before destroying itself. The field i indexes whichever
 * dialog array is current and is reset to -1 between phases.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialLevelAnti : MonoBehaviour
{
    public Text tutorialText;
    private Coroutine currentTextScroll;

    private bool welcoming = true;
    private int i = -1;

    public string[] welcomeDialog;
    private bool instructing;
    public string[] instructionDialog;
    private bool matching;
    public string[] matchDialog;

    private bool first = true;
    private bool firstSpawn = true;
    private bool firstScrolled;

    private int lastAntiCount;
    private bool antiTriggered;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //Welcome
        if (welcoming && first && (GameManager.gm.score == 939 || GameManager.gm.score == 938 || GameManager.gm.score == 1232))
        {
            // firstScrolled makes the text already in the box scroll once, instead of restarting
            // every frame.
            if (!firstScrolled)
            {
                ScrollFirst();
                firstScrolled = true;
            }
            PauseMenu.GameIsPaused = true;
            this.transform.GetChild(0).gameObject.SetActive(true);
            this.transform.GetChild(1).gameObject.SetActive(true);
            this.transform.GetChild(2).gameObject.SetActive(true);

            // This branch runs every frame while the score holds, so firstSpawn limits
            // MakeAntiQuark to one call.
            if (firstSpawn){
                QuarkManager.qm.MakeAntiQuark(true, 99);
                firstSpawn = false;
            }

            if (i<welcomeDialog.Length-1 && Input.GetMouseButtonDown (0)) {
                ShowNextWelcomeDialog();
            }
            else if (i < welcomeDialog.Length && Input.GetMouseButtonDown (0)) {
                welcoming = false;
                instructing = true;
                i = -1;
                tutorialText.color = Color.cyan;
                ShowNextInstructionDialog();
                first = false;
            }
        }
        else if (instructing)
        {
            if (i < instructionDialog.Length - 1 && Input.GetMouseButtonDown(0))
            {
                ShowNextInstructionDialog();
            }
            else if (i < instructionDialog.Length && Input.GetMouseButtonDown(0))
            {

                FindObjectOfType<DragAndDrop>().gameObject.GetComponent<SpriteRenderer>().sortingLayerName = "Front";
                FindObjectOfType<DragAndDrop>().transform.GetChild(1).GetComponent<SpriteRenderer>().sortingLayerName = "Front";


                PauseMenu.GameIsPaused = false;
                i = -1;
                instructing = false;
                this.transform.GetChild(0).gameObject.SetActive(false);
                this.transform.GetChild(1).gameObject.SetActive(false);
                this.transform.GetChild(2).gameObject.SetActive(false);
            }
        }
        else
        {
            // Compares with lastAntiCount from the previous frame, and antiTriggered latches the
            // result so the branch keeps running after that single frame. This branch is also
            // reached before the welcome score is met, since instructing is still false then.
            if ((QuarkManager.qm.antiCount < lastAntiCount && GameManager.gm.score >= 938) || antiTriggered)
            {
                PauseMenu.GameIsPaused = true;
                antiTriggered = true;

                // The first match line waits until QuarkManager is not processing and needs no
                // click.
                if (i == -1 && !QuarkManager.qm.processing){
                    ShowNextMatchDialog();
                    this.transform.GetChild(0).gameObject.SetActive(true);
                    this.transform.GetChild(1).gameObject.SetActive(true);
                    this.transform.GetChild(2).gameObject.SetActive(true);

                } else if (i < matchDialog.Length - 1 && Input.GetMouseButtonDown(0))
                {
                    ShowNextMatchDialog();

                }
                else if (Input.GetMouseButtonDown(0))
                {

                    // With two match lines, the first shows unprompted, one click shows the
                    // second, and the next click unpauses and destroys.
                    PauseMenu.GameIsPaused = false;
                    Destroy(this.gameObject);
                }

            }
        }

        // Updated on every frame and in every phase, so a drop is always measured against the last
        // frame.
        lastAntiCount = QuarkManager.qm.antiCount;
    }

    //Scrolls the text that is already in the tutorialText box.
    void ScrollFirst()
    {
        
        if (currentTextScroll != null)
        {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, tutorialText.text));

    }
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

    void ShowNextMatchDialog() {
        i++;
        string dialog = matchDialog[i];
        if (currentTextScroll != null) {
            StopCoroutine(currentTextScroll);
        }
        currentTextScroll = StartCoroutine(TextScroll.ScrollText(tutorialText, dialog));
    }
}
